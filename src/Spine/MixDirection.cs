/*
 * Defines two mix directions, In and Out, as an enum.
 */
namespace Spine {
	public enum MixDirection {
		In, Out
	}
}
