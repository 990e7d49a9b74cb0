using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CommonCode
{
	/// <summary>
	/// The global root: made once from the Resources prefab "Glb" and kept across scenes (made again
	/// if it was destroyed). It runs the shared coroutines and holds the one live instance of each
	/// prefab given to glbInst.
	/// </summary>
	public static class Glb
	{
		private static GameObject _obj;
		private static Dictionary<GameObject, GameObject> _instList = new Dictionary<GameObject, GameObject>( 32 );
		private static Dictionary<string, IEnumerator> _coFuncList = new Dictionary<string, IEnumerator>( 16 );

		public static GameObject Obj
		{
			get
			{
				if( _obj == null )
				{
					_instList.Clear();
					_coFuncList.Clear();
					_obj = Object.Instantiate( Resources.Load<GameObject>( "Glb" ) );
					Object.DontDestroyOnLoad( _obj );
					_obj.AddComponent<Glb_Co>();
				}
				return _obj;
			}
		}

		/// <summary>
		/// The prefab's instance under the root, made when none is alive. A live one is returned as
		/// it is, also when hidden; the callers show it themselves.
		/// </summary>
		public static GameObject glbInst( this GameObject prefab )
		{
			Transform root = Obj.transform;
			GameObject inst;
			if( _instList.TryGetValue( prefab, out inst ) && inst != null )
			{
				return inst;
			}

			inst = Object.Instantiate( prefab, root );
			_instList[prefab] = inst;
			return inst;
		}

		public static void startCo( IEnumerator co )
		{
			Obj.GetComponent<Glb_Co>().StartCoroutine( co );
		}

		public static void endCo( IEnumerator co )
		{
			if( _obj != null )
			{
				_obj.GetComponent<Glb_Co>().StopCoroutine( co );
			}
		}

		/// <summary>
		/// Calls func now and then every inv seconds (every frame when inv is negative) until it
		/// returns true. A new call with the same key replaces the running one.
		/// </summary>
		public static void coFunc( string key, Func<bool> func, float inv = -1f )
		{
			coFuncStop( key );
			IEnumerator co = coFuncRun( func, inv );
			startCo( co );
			_coFuncList[key] = co;
		}

		private static IEnumerator coFuncRun( Func<bool> func, float inv )
		{
			while( func() == false )
			{
				if( inv < 0f )
				{
					yield return null;
				}
				else
				{
					yield return new WaitForSeconds( inv );
				}
			}
		}

		public static void coFuncStop( string key )
		{
			IEnumerator co;
			if( _coFuncList.TryGetValue( key, out co ) )
			{
				_coFuncList.Remove( key );
				endCo( co );
			}
		}

		/// <summary>
		/// Stops every keyed function whose key contains the given part.
		/// </summary>
		public static void coFuncStop_KeyMatch( string part )
		{
			var keys = new List<string>();
			foreach( string key in _coFuncList.Keys )
			{
				if( key.Contains( part ) )
				{
					keys.Add( key );
				}
			}
			foreach( string key in keys )
			{
				coFuncStop( key );
			}
		}
	}

	/// <summary>
	/// The one instance of a singleton component: set in its Awake, gone (hasInst false) once it is
	/// destroyed.
	/// </summary>
	public static class Glb<T> where T : Component
	{
		public static T Inst { get; set; }

		public static bool hasInst
		{
			get
			{
				return Inst != null;
			}
		}
	}

	/// <summary>
	/// Added to the global root to run the coroutines of Glb.
	/// </summary>
	public class Glb_Co : MonoBehaviour
	{
	}
}
