/*
 * Names three mix poses, from Setup to the layered Current variant.
 */
namespace Spine {
	public enum MixPose {
		Setup, Current, CurrentLayered
	}
}
