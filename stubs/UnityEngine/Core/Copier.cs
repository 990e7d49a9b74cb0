// Stand-in for the Unity engine (not Unity's code): Instantiate's deep copy of a hierarchy, its serialized fields, and reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Copier
    {
        static readonly Assembly EngineAsm = typeof(Object).Assembly;
        static readonly object Skip = new object();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // mode: 0 = as the original (at the root), 1 = under parent with local values, 2 = at position/rotation (under parent if given)
        internal static Object Instantiate(Object original, Transform parent, int mode, Vector3 pos, Quaternion rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var src = original is GameObject g ? g : (original as Component)?._go;
            if (src == null)
            {
                var copy = (Object)Loader.New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy._name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            var root = Build(src, null, map, pairs);
            root._name = src._name + "(Clone)";
            foreach (var (a, b) in pairs) CopyFields(a, b, map, 0);
            Transform t = root._transform;
            if (mode == 1) t.SetParent(parent, false);
            else if (mode == 2) { t.SetParent(parent, false); t.position = pos; t.rotation = rot; }
            if (root.activeInHierarchy) Engine.Activate(root);
            return map[original];
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src._name, true, src._transform is RectTransform) { layer = src.layer, tag = src.tag };
            go._activeSelf = src._activeSelf;
            map[src] = go;
            map[src._transform] = go._transform;
            pairs.Add((src._transform, go._transform));
            if (parent != null) { go._transform._parent = parent; parent._children.Add(go._transform); }
            foreach (var c in src._comps)
            {
                if (c is Transform || c._destroyed) continue;
                var n = (Component)Loader.New(c.GetType());
                n._go = go;
                go._comps.Add(n);
                Engine.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in src._transform._children.ToArray())
                if (!ch._go._destroyed) Build(ch._go, go._transform, map, pairs);
            return go;
        }

        static bool Boundary(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(ScriptableObject);

        // Script types: public or [SerializeField] fields of serializable types; engine types: all their instance fields not [NonSerialized].
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && !Boundary(t); t = t.BaseType)
            {
                bool engine = t.Assembly == EngineAsm;
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
                    var v = Value(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
            if (src is Behaviour sb) ((Behaviour)dst)._enabled = sb._enabled;
        }

        static bool UserSerializable(Type t) =>
            t.Assembly != EngineAsm && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

        static bool Serializable(Type t)
        {
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.Assembly == EngineAsm && !typeof(Delegate).IsAssignableFrom(t)) || UserSerializable(t);
        }

        static object Value(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate || depth > 10) return Skip;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var x = Value(a.GetValue(i), map, depth + 1); r.SetValue(x == Skip ? null : x, i); }
                return r;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || v is IDictionary))
            {
                var r = Activator.CreateInstance(t);
                if (v is IDictionary d)
                    foreach (DictionaryEntry e in d) { var x = Value(e.Value, map, depth + 1); ((IDictionary)r)[e.Key] = x == Skip ? null : x; }
                else
                    foreach (var e in (IList)v) { var x = Value(e, map, depth + 1); ((IList)r).Add(x == Skip ? null : x); }
                return r;
            }
            bool user = UserSerializable(t);
            if (t.IsValueType ? !user : !user && t.Assembly != EngineAsm) return t.IsValueType ? v : Skip;
            // The copy takes the value's runtime type; Unity's serializer, without
            // SerializeReference, rebuilds a plain class field as its declared type, so a subclass
            // instance would not survive there.
            var copy = Loader.New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
