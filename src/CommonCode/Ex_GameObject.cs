using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CommonCode
{
	public static class Ex_GameObject
	{
		/// <summary>
		/// Userdata lives as long as its object; a copy made by Instantiate has none.
		/// </summary>
		private static ConditionalWeakTable<GameObject, object[]> _userdata = new ConditionalWeakTable<GameObject, object[]>();

		public static void to( this GameObject obj, bool isActive = true )
		{
			obj.SetActive( isActive );
		}

		public static void safeDestroy( this GameObject obj )
		{
			if( obj != null )
			{
				Object.Destroy( obj );
			}
		}

		public static void gc()
		{
			GC.Collect();
		}

		public static void setUserdata( this GameObject obj, params object[] data )
		{
			_userdata.AddOrUpdate( obj, data );
		}

		/// <summary>
		/// The value stored at index, or default when there is none or it is not a T.
		/// </summary>
		public static T getUserdata<T>( this GameObject obj, int index )
		{
			object[] data;
			if( _userdata.TryGetValue( obj, out data ) && index >= 0 && index < data.Length && data[index] is T )
			{
				return (T)data[index];
			}
			return default(T);
		}
	}
}
