/*
 * Defines three rotate modes: Tangent plus two Chain variants.
 */
namespace Spine {
	public enum RotateMode {
		Tangent, Chain, ChainScale
	}
}
