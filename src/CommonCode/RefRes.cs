using System;
using UnityEngine;

namespace CommonCode
{
	/// <summary>
	/// A serializable reference to an asset by its Resources path, loaded when used.
	/// </summary>
	[Serializable]
	public abstract class RefRes<T> where T : UnityEngine.Object
	{
		public string _path;

		/// <summary>
		/// The path's last segment: "prefab/objs/Candle_A_sample" gives "Candle_A_sample"; an
		/// empty path gives an empty name.
		/// </summary>
		public string rResName
		{
			get
			{
				return _path.isNull() ? string.Empty : _path.Substring( _path.LastIndexOf('/') + 1 );
			}
		}

		public T loaded
		{
			get
			{
				return Resources.Load<T>( _path );
			}
		}
	}

	[Serializable]
	public class RefGameObject : RefRes<GameObject>
	{
	}

	[Serializable]
	public class RefAudioClip : RefRes<AudioClip>
	{
	}
}
