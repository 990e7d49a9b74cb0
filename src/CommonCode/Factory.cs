using System;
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
		public static IProduct create( string name, params object[] data )
		{
			MethodInfo creator = findCreator( name );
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
				foreach( Type type in assembly.GetTypes() )
				{
					if( type.Name == name && typeof(IProduct).IsAssignableFrom( type ) )
					{
						return type.GetMethod( "create", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
					}
				}
			}
			return null;
		}
	}
}
