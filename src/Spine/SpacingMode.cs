/*
 * Defines three spacing modes, Length, Fixed and Percent, as an enum.
 */
namespace Spine {
	public enum SpacingMode {
		Length, Fixed, Percent
	}
}
