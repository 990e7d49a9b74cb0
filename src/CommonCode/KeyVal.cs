using System;

namespace CommonCode
{
	/// <summary>
	/// A value found by its key (Ex.find).
	/// </summary>
	[Serializable]
	public class KeyVal<T>
	{
		public string _key;
		public T _val;
	}

	/// <summary>
	/// An object reference found by its key (Ex.find): a KeyVal holding a reference.
	/// </summary>
	[Serializable]
	public class KeyRef<T> : KeyVal<T>
	{
	}
}
