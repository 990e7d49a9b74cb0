// Stand-in for the Unity engine (not Unity's code): Object (null semantics, Instantiate, Destroy) and ScriptableObject.
namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        internal readonly int _id = ++_nextId;
        internal bool _destroyed;
        internal string _name = "";

        public string name
        {
            get => this is Component c ? c._go?._name : _name;
            set { if (this is Component c) { if (c._go != null) c._go._name = value; } else _name = value; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => _id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool al = Alive(a), bl = Alive(b);
            return !al && !bl;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object Instantiate(Object original) => Copier.Instantiate(original, null, 0, default, default);
        public static Object Instantiate(Object original, Transform parent) => Copier.Instantiate(original, parent, 1, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Copier.Instantiate(original, null, 2, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Copier.Instantiate(original, parent, 2, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// Has an empty body. In Unity this keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class ScriptableObject : Object { }
}
