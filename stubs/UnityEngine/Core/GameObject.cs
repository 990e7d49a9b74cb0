// Stand-in for the Unity engine (not Unity's code): GameObject (components, activation, lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform _transform;
        internal readonly List<Component> _comps = new List<Component>();
        internal bool _activeSelf = true, _scene;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true, false) => Engine.Activate(this);
        // Naming RectTransform among the components makes the object's transform a RectTransform.
        public GameObject(string name, params Type[] components) : this(name, true, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            Engine.Activate(this);
            foreach (var t in components) if (t != typeof(RectTransform)) AddComponent(t);
        }

        internal GameObject(string name, bool scene, bool rect)
        {
            _name = name;
            _scene = scene;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._go = this;
            _comps.Add(_transform);
            if (scene) Engine.Scene.Add(this);
        }

        public Transform transform => Alive(this) ? _transform : throw new MissingReferenceException(name);
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !_destroyed && _activeSelf && (_transform._parent == null || _transform._parent._go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            _comps.Add(c);
            if (_scene) { Engine.Attach(c); if (activeInHierarchy) Engine.ComeAlive(c); }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _comps) if (c is T t && !c._destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in _comps) if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in _comps) if (c is T t && !c._destroyed) r.Add(t);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var r = GetComponentsInChildren<T>(includeInactive);
            return r.Length > 0 ? r[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(this, r, includeInactive);
            return r.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> r, bool inactive)
        {
            foreach (var c in go._comps) if (c is T t && !c._destroyed) r.Add(t);
            foreach (var ch in go._transform._children) if (inactive || ch._go._activeSelf) Collect(ch._go, r, inactive);
        }
        public T GetComponentInParent<T>()
        {
            // Parents are searched whether or not they are active. Unity's GetComponentInParent
            // skips inactive GameObjects unless includeInactive is true.
            for (var t = _transform; t != null; t = t._parent)
            {
                var c = t._go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name) => Engine.FindActive(name, false);
    }
}
