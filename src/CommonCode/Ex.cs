using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
using Math = System.Math;
using UnityEngine.UI;
using DG.Tweening;

namespace CommonCode
{
	public static class Ex
	{
		private static Dictionary<string, float> _lockList = new Dictionary<string, float>( 16 );

		private static Dictionary<Type, Dictionary<int, int>> _enumIntToIndexBuf = new Dictionary<Type, Dictionary<int, int>>( 32 );
		private static Dictionary<Type, Dictionary<int, int>> _indexToEnumIntBuf = new Dictionary<Type, Dictionary<int, int>>( 32 );

		private static Dictionary<string, float> _timeCost = new Dictionary<string, float>( 16 );

		private static readonly AnimationCurve _curveFreeze = new AnimationCurve( new Keyframe(0f,0f), new Keyframe(0f,0f) );

		private static IEnumerator _coTimeCtrl = null;

		public static void log( this object msg, Color color = default(Color), string preMsg = "" )
		{
			Debug.Log( (preMsg.isNull() ? msg : preMsg + msg) );
			if( Application.isPlaying )
			{
				DebugConsole.log( preMsg.isNull() ? msg : preMsg + msg, color );
			}
			return;
		}

		public static Vector2 rotate( this Vector2 v, float a )		
		{
			a *= Mathf.Deg2Rad;
			double cos = Math.Cos(a);
			double sin = Math.Sin(a);
			double x = v.x * cos - v.y * sin;
			double y = v.x * sin + v.y * cos;

			return new Vector2( (float)x, (float)y );
		}

		public static Vector3 rotateZ( this Vector3 v, float a )		
		{
			a *= Mathf.Deg2Rad;
			double cos = Math.Cos(a);
			double sin = Math.Sin(a);
			double x = v.x * cos - v.y * sin;
			double y = v.x * sin + v.y * cos;

			return new Vector3( (float)x, (float)y, v.z );
		}

		public static Vector3 rotateY( this Vector3 v, float a )		
		{
			a *= Mathf.Deg2Rad;
			double cos = Math.Cos(a);
			double sin = Math.Sin(a);
			double x = v.x * cos - v.z * sin;
			double z = v.x * sin + v.z * cos;

			return new Vector3( (float)x, v.y, (float)z );
		}

		public static Vector3 rotateX( this Vector3 v, float a )		
		{
			a *= Mathf.Deg2Rad;
			double cos = Math.Cos(a);
			double sin = Math.Sin(a);
			double z = v.z * cos - v.y * sin;
			double y = v.z * sin + v.y * cos;

			return new Vector3( v.x, (float)y, (float)z );
		}

		public static Vector3 toDir4( this Vector3 dir )
		{
			dir.y = 0f;
			float angle = Vector3.Angle( dir, Vector3.right );
			if( angle < 45f )
			{
				return Vector3.right;
			}
			else if( angle > 135f )
			{
				return Vector3.left;
			}
			else if( dir.z > 0f )
			{
				return Vector3.forward;
			}
			else
			{
				return Vector3.back;
			}
		}

		public static bool rayCast( this Vector3 castPos, Vector3 dir, Vector3 p1, Vector3 p2, Vector3 p3, ref Vector3 hit ) 
		{
			Vector3 e1 = p2 - p1;
			Vector3 e2 = p3 - p1;
			Vector3 P = Vector3.Cross( dir, e2 );
			float det = Vector3.Dot( e1, P );

			if( det > -Mathf.Epsilon && det < Mathf.Epsilon )
			{
				return false;
			}

			float inv_det = 1f / det;

			Vector3 T = castPos - p1;
			float u = Vector3.Dot( T, P ) * inv_det;

			if( u < 0f || u > 1f )
			{
				return false;
			}

			Vector3 Q = Vector3.Cross( T, e1 );
			float v = Vector3.Dot( dir, Q ) * inv_det;

			if( v < 0f || u + v > 1f )
			{
				return false;
			}

			hit = p1 + u * e1 + v * e2;
			if( Vector3.Dot( e2, Q ) * inv_det > Mathf.Epsilon )
			{
				return true;
			}
			return false;
		}

		public static string codeStr( this Color color )
		{
			int r;
			int g;
			int b;
			int a;

			r = (int)(color.r * 255f);
			g = (int)(color.g * 255f);
			b = (int)(color.b * 255f);
			a = (int)(color.a * 255f);

			string result = string.Format( "{0}{1}{2}{3}", r.ToString("x2"), g.ToString("x2"), b.ToString("x2"), a.ToString("x2") );

			return result;
		}

		public static string rich( this string str, Color color, int size = 0 )
		{
			if( size < 1 )
			{
				return string.Format( "<color=#{0}>{1}</color>", color.codeStr(), str );
			}
			else
			{
				return string.Format( "<size={0}><color=#{1}>{2}</color></size>", size, color.codeStr(), str );
			}
		}

		public static string PadLeftEx( this string str, int totalByteCount, char c = ' ')
		{
			int dcount = 0;
			for (int i = 0; i < str.Length; i++)
			{
				if (Convert.ToInt32(str[i]) > 127)
				{
					dcount++;
				}
			}
			str = str.PadLeft(totalByteCount - dcount, c);
			return str;
		}

		public static string PadRightEx( this string str, int totalByteCount, char c = ' ')
		{
			int dcount = 0;
			for ( int i = 0; i < str.Length; i++ )
			{
				if ( Convert.ToInt32(str[i] ) > 127 )
				{
					dcount++;
				}
			}
			str = str.PadRight( totalByteCount - dcount, c );
			return str;
		}

		public static string formatWithArray<T>( this string str, T[] data )
		{
			switch( data.Length )
			{
			default:
				return string.Format( str, Array.ConvertAll( data, val => (object)val ) );
			case 2:
				return string.Format( str, data[0], data[1] );
			case 3:
				return string.Format( str, data[0], data[1], data[2] );
			case 4:
				return string.Format( str, data[0], data[1], data[2], data[3] );
			case 5:
				return string.Format( str, data[0], data[1], data[2], data[3], data[4] );
			case 6:
				return string.Format( str, data[0], data[1], data[2], data[3], data[4], data[5] );
			case 7:
				return string.Format( str, data[0], data[1], data[2], data[3], data[4], data[5], data[6] );
			case 8:
				return string.Format( str, data[0], data[1], data[2], data[3], data[4], data[5], data[6], data[7] );
			case 9:
				return string.Format( str, data[0], data[1], data[2], data[3], data[4], data[5], data[6], data[7], data[8] );
			}
		}

		public static IEnumerator delayCall( this MonoBehaviour obj, float delayTime, Action func )
		{
			IEnumerator coDelayCall = _coDelayCall( delayTime, func );
			obj.StartCoroutine( coDelayCall );

			return coDelayCall;

		}
		private static IEnumerator _coDelayCall( float delayTime, Action func )
		{
			yield return new WaitForSeconds( delayTime );
			func();
		}

		public static Tweener delayCall( this float delay, Action func )
		{
			return DOTween.To( delegate() { return 0f; }, delegate(float val){ return; }, 1f, delay )
		        .OnComplete( () =>
				{
				    func();
					return;
		        });
		}

		public static object randGet( this ArrayList list )
		{
			int index = UnityEngine.Random.Range( 0, list.Count );
			return list[index];
		}

		public static T randGet<T>( this List<T> list, T defVal = default(T) )
		{
			if( list.Count == 0 )
			{
				return defVal;
			}
			else
			{
				int index = UnityEngine.Random.Range( 0, list.Count );
				return list[index];
			}
		}

		public static T randGet<T>( this T[] list, T defVal = default(T) )
		{
			if( list.Length == 0 )
			{
				return defVal;
			}
			else
			{
				int index = UnityEngine.Random.Range( 0, list.Length );
				return list[index];
			}
		}

		public static T getVal_XY<T>( this T[] list, int x, int y, int width )
		{
			if( list.Length == 0 )
			{
				return default(T);
			}

			int index = x + (y * width);

			if( index < 0 || index >= list.Length )
			{
				return default(T);
			}

			return list[index];
		}

		public static void setVal_XY<T>( this T[] list, int x, int y, int width, T val )
		{
			int index = (y * width) + x;

			list[index] = val;
		}

		public static T getVal<T>( this List<T> list, int index, T defVal = default(T) )
		{
			if( index < 0 || index >= list.Count )
			{
				return defVal;
			}

			return list[index];
		}

		public static T getVal<T>( this T[] list, int index, T defVal = default(T) )
		{
			if( index < 0 || index >= list.Length )
			{
				return defVal;
			}

			return list[index];
		}

		public static T find<T>( this T[] list, Func<T, bool> cmpFunc )
		{
			foreach( var item in list )
			{
				if( cmpFunc(item) )
				{
					return item;
				}
			}
			return default(T);
		}

		public static T[] sort<T>( this T[] list, Comparison<T> cmpFunc = null )
		{
			List<T> tempList = new List<T>( list );
			if( cmpFunc != null )
			{
				tempList.Sort( cmpFunc );
			}
			else
			{
				tempList.Sort();
			}
			return tempList.ToArray();
		}

		public static T[] merge<T>( this T[] list, T[] list_other )
		{
			T[] newList = new T[list.Length + list_other.Length];
			list.CopyTo( newList, 0 );
			list_other.CopyTo( newList, list.Length );
			return newList;
		}

		public static TVal getVal<TKey, TVal>( this IDictionary<TKey, TVal> dict, TKey key, TVal defVal )
		{
			TVal val;
			if( dict.TryGetValue(key, out val) )
			{
				return val;
			}
			return defVal;
		}

		public static T getVal<T>( this IDictionary dict, object key, T defVal )
		{
			object rawVal = dict[key];
			if( rawVal is T )
			{
				return (T)rawVal;
			}
			else
			{
				return defVal;
			}
		}

		public static T getVal<T>( this object[] list, int index, T defVal )
		{
			if( index < 0 || index >= list.Length )
			{
				return defVal;
			}
			object obj = list[index];

			if( obj is T )
			{
				return (T)obj;
			}
				
			TypeCode typeCode = Convert.GetTypeCode( obj );
			try
			{
				switch( typeCode )
				{
				case TypeCode.Empty:
				case TypeCode.Object:
					{
						return (T)obj;
					}
				default:
					{
						return (T)Convert.ChangeType( obj, defVal.GetType() );
					}
				}
			}
			catch
			{
				return defVal;
			}
		}

		public static bool isLocked( this string lockName, float lockSeconds = 0.5f )
		{
			float lockStamp;
			if( _lockList.TryGetValue(lockName, out lockStamp) == false )
			{
				lockStamp = -3600f;
			}
			float currStamp = Time.realtimeSinceStartup;
			float timeDis = currStamp - lockStamp;

			if( timeDis < lockSeconds )
			{
				return true;
			}
			else
			{
				_lockList[lockName] = Time.realtimeSinceStartup;
				return false;
			}
		}

		public static T toEnum<T>( this string str )
		{
			try
			{
				return (T)Enum.Parse( typeof(T), str );
			}
			catch
			{
				Debug.Log( string.Format( "can't cast {0} to {1}", str, typeof(T) ) );
				return default(T);
			}
		}

		private static Dictionary<int, int> getEnumInfo( Type eType, bool byIndex = false )
		{
		    Dictionary<int, int> infoDict;
			if( byIndex == false )
			{
				if( _enumIntToIndexBuf.TryGetValue(eType, out infoDict) == false )	// int to index
				{
		            var arr = Enum.GetValues( eType );
					infoDict = new Dictionary<int, int>( arr.Length );
			        Dictionary<int, int> indexToEnumInt = new Dictionary<int, int>( arr.Length );
					for( int i = 0; i < arr.Length; ++i )
					{
			            infoDict[(int)arr.GetValue(i)] = i;
						indexToEnumInt[i] = (int)arr.GetValue(i);
			        }
					_enumIntToIndexBuf[eType] = infoDict;
					_indexToEnumIntBuf[eType] = indexToEnumInt;
				}
			}
			else
			{
				if( _indexToEnumIntBuf.TryGetValue(eType, out infoDict) == false )	// index to int
				{
					var arr = Enum.GetValues( eType );
					infoDict = new Dictionary<int, int>( arr.Length );
			        Dictionary<int, int> enumIntToIndex = new Dictionary<int, int>( arr.Length );
					for( int i = 0; i < arr.Length; ++i )
					{
			            infoDict[i] = (int)arr.GetValue(i);
						enumIntToIndex[(int)arr.GetValue(i)] = i;
			        }
					_indexToEnumIntBuf[eType] = infoDict;
					_enumIntToIndexBuf[eType] = enumIntToIndex;
				}
			}

		    return infoDict;
		}

		public static int indexEnum( this int val, System.Enum e )
		{
		    Type eType = e.GetType();
		    var infoDict = getEnumInfo( eType, true);

		    if( infoDict.Count < 1 )
		    {
		        return -1;
			}

			return infoDict[val];
		}

		public static int enumCount( this System.Enum e )
		{
		    var eType = e.GetType();
		    var infoDict = getEnumInfo( eType, false);
		    return infoDict.Count;
		}

		public static int enumIndex( this System.Enum e )
		{
		    var eType = e.GetType();
		    var infoDict = getEnumInfo( eType, false);

		    if( infoDict.Count < 1 )
		    {
		        return -1;
		    }

		    return infoDict[Convert.ToInt32(e)];
		}

		public static int toBit( this Enum e )
		{
			int intVal = Convert.ToInt32(e);
			if( intVal > 31 )
			{
				return 0;
			}
			return (1 << intVal);
		}

		public static void tweenReplay( this GameObject obj )
		{
			var tweenArr = obj.GetComponentsInChildren<Tween>();
			foreach( var tween in tweenArr )
			{
				tween.replay();
			}
		}

		public static T[] add<T>( this T[] list, T val )
		{
			int currLen = list.Length;
			Array.Resize( ref list, list.Length + 1 );
			list[currLen] = val;
			return list;
		}

		public static bool contains<T>( this T[] list, T val )
		{
			foreach( var item in list )
			{
				if( object.Equals(item, val) )
				{
					return true;
				}
			}
			return false;
		}

		public static bool hasMatchWords( this string text, string words, char splitChar = ' ' )
		{
			string[] wordArr = words.Split(splitChar);
			foreach( string word in wordArr )
			{
				if( text.Contains(word) )
				{
					return true;
				}
			}
			return false;
		}

		public static bool isNull( this string str )
		{
			if( str == null )
			{
				return true;
			}

			if( str.Length < 1 )
			{
				return true;
			}

			return false;
		}

		public static bool isNotNull( this string str )
		{
			if( str == null )
			{
				return false;
			}

			if( str.Length < 1 )
			{
				return false;
			}

			return true;
		}

		public static void assert( this bool b, string msg = "condtion false" )
		{
#if UNITY_EDITOR
			if( b == false )
			{
				msg.log();
				UnityEditor.EditorApplication.isPaused = true;
				Glb.pauseSysWhenAssert = true;
			}
#endif
		}

		public static void assert( this object obj, string msg = "null ref" )
		{
#if UNITY_EDITOR
			if( obj == null )
			{
				msg.log();
				UnityEditor.EditorApplication.isPaused = true;
				Glb.pauseSysWhenAssert = true;
			}
#endif
		}

		public static void timeMark( this string markName )
		{
			_timeCost[markName] = Time.realtimeSinceStartup;
		}

		public static void timeCost( this string markName )
		{
			_timeCost.TryGetValue( markName, out float startTime );
			(markName + " cost : " + (Time.realtimeSinceStartup - startTime)).log();
		}

		public static int round( this float val )
		{
			return Mathf.RoundToInt(val);
		}

		public static int ceil( this float val )
		{
			return Mathf.CeilToInt(val);
		}

		public static int floor( this float val )
		{
			return Mathf.FloorToInt(val);
		}

		public static float floorF( this float val )
		{
			return Mathf.Floor(val);
		}

		public static float max( this float val, float checkVal )
		{
			return Mathf.Max(val, checkVal);
		}

		public static int max( this int val, int checkVal )
		{
			return Mathf.Max(val, checkVal);
		}

		public static float rand( this float val )
		{
			return UnityEngine.Random.Range(-val, val);
		}

		public static float rand( this float val, float valMax )
		{
			return UnityEngine.Random.Range(val, valMax);
		}

		public static int rand( this int val )
		{
			return UnityEngine.Random.Range(-val, val);
		}

		public static int rand( this int val, int valMax )
		{
			return UnityEngine.Random.Range(val, valMax);
		}

		public static Vector3 randOffset( float x, float y, float z = 0f )
		{
			return new Vector3(
				UnityEngine.Random.Range(-x, x),
				UnityEngine.Random.Range(-y, y),
				UnityEngine.Random.Range(-z, z) );
		}

		public static float abs( this float val )
		{
			return Mathf.Abs(val);
		}

		public static int abs( this int val )
		{
			return Mathf.Abs(val);
		}

		public static IEnumerator debugLine( this Vector3 src, Vector3 dest )
		{
			while(true)
			{
				Debug.DrawLine( src, src + Vector3.up );
				Debug.DrawLine( src, dest, Color.yellow );
				yield return null;
			}
		}

		public static T deepClone<T>( this T obj )
		{
			using( MemoryStream ms = new MemoryStream() )
			{
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = 
					new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				
				formatter.Serialize( ms, obj );
				ms.Position = 0;

				return (T)formatter.Deserialize( ms );
			}
		}

		public static void loop( this int loopTimes, Action<int> loopFunc )
		{
			for( int i = 0; i < loopTimes; ++i )
			{
				loopFunc( i );
			}
		}

		public static void loop( this int loopTimes, int startIndex, Action<int> loopFunc )
		{
			for( int i = startIndex; i < loopTimes; ++i)
			{
				loopFunc( i );
			}
		}

		public static T getChildComp<T>( this Transform trans, string childName ) where T : Component
		{
			Transform childTrans = trans.Find( childName );
			if( childTrans != null )
			{
				return childTrans.GetComponent<T>();
			}
			return null;
		}

		public static Text uiText( this Component comp, string childName = "" )
		{
			if( childName.Length > 0 )
			{
				return comp.transform.getChildComp<Text>( childName );
			}
			else
			{
				return comp.GetComponent<Text>();
			}
		}

		public static Text uiText( this GameObject obj, string childName = "" )
		{
			if( childName.Length > 0 )
			{
				return obj.transform.getChildComp<Text>( childName );
			}
			else
			{
				return obj.GetComponent<Text>();
			}
		}

		public static Image uiImage( this Component comp, string childName = "" )
		{
			if( childName.Length > 0 )
			{
				return comp.transform.getChildComp<Image>( childName );
			}
			else
			{
				return comp.GetComponent<Image>();
			}
		}

		public static Image uiImage( this GameObject obj, string childName = "" )
		{
			if( childName.Length > 0 )
			{
				return obj.transform.getChildComp<Image>( childName );
			}
			else
			{
				return obj.GetComponent<Image>();
			}
		}

		public static Button uiButton( this Component comp, string childName = "" )
		{
			if( childName.Length > 0 )
			{
				return comp.transform.getChildComp<Button>( childName );
			}
			else
			{
				return comp.GetComponent<Button>();
			}
		}


		public static Button uiButton( this GameObject obj, string childName = "" )
		{
			if( childName.Length > 0 )
			{
				return obj.transform.getChildComp<Button>( childName );
			}
			else
			{
				return obj.GetComponent<Button>();
			}
		}

		public static T find<T>(this KeyVal<T>[] list, string key, T defVal = default(T))
		{
			if (list.Length == 0)
			{
				return defVal;
			}
			foreach (var obj in list)
			{
				if (obj._key == key)
				{
					return obj._val;
				}
			}
			return defVal;
		}

		public static T find<T>(this KeyVal<T>[] list, int index = 0, T defVal = default(T))
		{
			if (index >= 0 && index < list.Length)
			{
				return list[index]._val;
			}
			return defVal;
		}

		public static T find<T>(this KeyRef<T>[] list, string key, T defVal = default(T))
		{
			if (list.Length == 0)
			{
				return defVal;
			}
			foreach (var obj in list)
			{
				if (obj._key == key)
				{
					return obj._val;
				}
			}
			return defVal;
		}

		public static T find<T>(this KeyRef<T>[] list, int index = 0, T defVal = default(T))
		{
			if (index >= 0 && index < list.Length)
			{
				return list[index]._val;
			}
			return defVal;
		}

		public static T cast<T>( this object rawVal, T defVal )
		{
			TypeCode typeCode = Convert.GetTypeCode( rawVal );
			try
			{
				switch( typeCode )
				{
				case TypeCode.Empty:
				case TypeCode.Object:
					{
						return (T)rawVal;
					}
				default:
					{
						return (T)Convert.ChangeType( rawVal, defVal.GetType() );
					}
				}
			}
			catch
			{
				return defVal;
			}
		}

		public static object rawGetField( this object obj, string fieldName)
		{
			Type type = obj.GetType();
			
			System.Reflection.FieldInfo field = null;
			do
			{
				field = type.GetField( fieldName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public );
				if( field != null )
				{
					break;
				}
				type = type.BaseType;
			} while( type != null );

			if( field == null )
			{
				return null;
			}
			
			return field.GetValue( obj );
		}

		public static void rawSetField( this object obj, string fieldName, object val)
		{
			Type type = obj.GetType();
			
			System.Reflection.FieldInfo field = null;
			do
			{
				field = type.GetField( fieldName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public );
				if( field != null )
				{
					break;
				}
				type = type.BaseType;
			} while( type != null );

			if( field == null )
			{
				return;
			}
			
			field.SetValue( obj, val );
		}

		public static object rawGetProp( this object obj, string propName)
		{
			Type type = obj.GetType();

			System.Reflection.PropertyInfo prop = null;
			do
			{
				prop = type.GetProperty( propName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public );
				if( prop != null )
				{
					break;
				}
				type = type.BaseType;
			} while( type != null );

			if( prop == null )
			{
				return null;
			}
			
			return prop.GetValue( obj, null );
		}

		public static void rawSetProp( this object obj, string propName, object val)
		{
			Type type = obj.GetType();
			
			System.Reflection.PropertyInfo prop = null;
			do
			{
				prop = type.GetProperty( propName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public );
				if( prop != null )
				{
					break;
				}
				type = type.BaseType;
			} while( type != null );

			if( prop == null )
			{
				return;
			}
			
			prop.SetValue( obj, val, null );
		}

		public static IEnumerator fromTo( this float from, float to, Action<float> onChange, float duration, AnimationCurve curve = null, Action onEnd = null )
		{
			IEnumerator co = coFromTo(from, to, onChange, duration, curve, onEnd );
			Glb.startCo( co );
			return co;
		}

		private static IEnumerator coFromTo( float from, float to, Action<float> onChange, float duration, AnimationCurve curve, Action onEnd )
		{
			float timeStamp = 0f;
			yield return null;

			float divFactor = (duration > 0f) ? (1f / duration) : 0.0001f;

			while( timeStamp < duration )
			{
				timeStamp += Time.unscaledDeltaTime;
				if( onChange != null )
				{
					float rateVal = timeStamp * divFactor;
					if( curve != null )
					{
						onChange( Mathf.Lerp( from, to, curve.Evaluate(rateVal) ) );
					}
					else
					{
						onChange( Mathf.Lerp(from, to, rateVal) );
					}
				}
				yield return null;
			}

			if( onChange != null )
			{
				if( curve != null )
				{
					onChange( Mathf.Lerp( from, to, curve.Evaluate(1f) ) );
				}
				else
				{
					onChange( Mathf.Lerp(from, to, 1f) );
				}
			}

			if( onEnd != null )
			{
				onEnd();
			}
		}

		public static void timeCtrl( float timeScale, float keepTime, AnimationCurve curve = null )
		{
			if( keepTime < 0.001f )
			{
				return;
			}

			if( _coTimeCtrl != null )
			{
				Glb.endCo( _coTimeCtrl );
			}

			if( curve == null )
			{
				curve = _curveFreeze;
			}

			Glb.startCo( _coTimeCtrl = coTimeCtrl( timeScale, keepTime, curve ) );
		}

		private static IEnumerator coTimeCtrl( float timeScale, float keepTime, AnimationCurve curve )
		{
			Time.timeScale = timeScale;
			float timeLeft = keepTime;
			float disVal = 1f - timeScale;
			while( timeLeft > 0f )
			{
				timeLeft -= Time.unscaledDeltaTime;
				float rateVal = 1f - (timeLeft / keepTime);
				Time.timeScale = Mathf.Clamp( timeScale + disVal * curve.Evaluate(rateVal), 0f, 100f );
				yield return null;
			}
			Time.timeScale = 1f;
			_coTimeCtrl = null;
		}

		public static void coFunc( this string key, Func<bool> func, float inv = -1f )
		{
			Glb.coFunc( key, func, inv );
		}

		public static void coFuncStop( this string key )
		{
			Glb.coFuncStop( key );
		}

		public static void coFuncStop_KeyMatch( this string str )
		{
			Glb.coFuncStop_KeyMatch( str );
		}
	}
}
