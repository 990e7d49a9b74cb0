using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace CommonCode
{
	/// <summary>
	/// Makes an IProduct from its class name. Nothing is registered: the class is found by name
	/// among the loaded types, and its own static create(params object[]) builds the product.
	/// </summary>
	public static class Factory
	{
		private static Dictionary<string, MethodInfo> _creators = new Dictionary<string, MethodInfo>( 16 );

		public static IProduct create( string name, params object[] data )
		{
			MethodInfo creator;
			if( _creators.TryGetValue( name, out creator ) == false )
			{
				creator = findCreator( name );
				_creators[name] = creator;
			}

			if( creator == null )
			{
				Debug.LogError( "no product : " + name );
				return null;
			}
			return creator.Invoke( null, new object[] { data } ) as IProduct;
		}

		/// <summary>
		/// The create declared by the class itself, public or not, so a subclass's create is used
		/// rather than its base's.
		/// </summary>
		private static MethodInfo findCreator( string name )
		{
			foreach( Assembly assembly in AppDomain.CurrentDomain.GetAssemblies() )
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch( ReflectionTypeLoadException e )
				{
					types = e.Types;
				}

				foreach( Type type in types )
				{
					if( type == null || type.Name != name || typeof(IProduct).IsAssignableFrom( type ) == false )
					{
						continue;
					}
					MethodInfo creator = type.GetMethod( "create", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
					if( creator != null )
					{
						return creator;
					}
				}
			}
			return null;
		}
	}
}
