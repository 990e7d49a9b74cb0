using System;

namespace CommonCode
{
	/// <summary>
	/// An integer grid position.
	/// </summary>
	[Serializable]
	public struct Vector2I
	{
		public int x;
		public int y;
	}
}
