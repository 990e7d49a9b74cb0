namespace Spine {
	/// <summary>Determines how a bone's local position is applied to its applied position.</summary>
	public enum PositionMode {
		/// <summary>
		/// Fixed is zero, so an uninitialised field reads as Fixed.
		/// </summary>
		Fixed, Percent
	}
}
