// Stand-in for the Unity engine (not Unity's code): the Android Java bridge, which has nothing to talk to here.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        static Exception None() => new NotSupportedException("There is no Android here: AndroidJavaObject can't be used on this platform.");
        public void Call(string methodName, params object[] args) => throw None();
        public T Call<T>(string methodName, params object[] args) => throw None();
        public T GetStatic<T>(string fieldName) => throw None();
        internal static void Refuse() => throw None();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) => Refuse();
    }
}
