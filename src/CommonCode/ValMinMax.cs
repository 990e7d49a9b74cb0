using System;

namespace CommonCode
{
	/// <summary>
	/// A range; RandVal is a random value within it.
	/// </summary>
	[Serializable]
	public struct ValMinMax
	{
		public float _min;
		public float _max;

		public ValMinMax( float min, float max )
		{
			_min = min;
			_max = max;
		}

		public float RandVal
		{
			get
			{
				return UnityEngine.Random.Range( _min, _max );
			}
		}
	}
}
