// Stand-in for the Unity engine (not Unity's code): Resources, reading JSON assets (prefabs and other assets) from the resources folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// Unlike Unity, which loads serialized assets from Resources folders, this stub reads path
        /// + ".json" under Host.ResourcesRoot. It builds a GameObject tree when the JSON has
        /// "components" or "children", and otherwise builds one asset of the type named by "type".
        /// It caches the result per path. A missing file gives null, as in Unity, and a JSON parse
        /// error logs an error and gives null.
        /// </summary>
        public static Object Load(string path) => Loader.Load(path);
        public static T Load<T>(string path) where T : Object => Loader.Fit(Load(path), typeof(T), path, false) as T;
        /// <summary>
        /// The asset is already loaded when the request is returned, whereas Unity's LoadAsync
        /// loads it over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));
    }

    internal static class Loader
    {
        internal static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();
        static readonly JsonDocumentOptions Opts = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class Ctx { internal string Path; internal GameObject Root; }

        internal static Object Load(string path)
        {
            if (path == null) return null;
            if (Cache.TryGetValue(path, out var hit)) return hit;
            var file = System.IO.Path.Combine(Host.ResourcesRoot, path + ".json");
            if (!File.Exists(file)) return null;
            JsonDocument doc;
            try { doc = JsonDocument.Parse(File.ReadAllText(file), Opts); }
            catch (Exception e) { Debug.LogError("Resources: " + path + ": " + e.Message); return null; }
            var ctx = new Ctx { Path = path };
            var root = doc.RootElement;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _))
            {
                var pending = new List<(object target, JsonElement entry)>();
                var go = BuildObject(root, null, last, pending, ctx);
                ctx.Root = go;
                Cache[path] = go;
                foreach (var (target, entry) in pending) SetMembers(target, entry, ctx);
                return go;
            }
            var type = root.TryGetProperty("type", out var te) ? ResolveType(te.GetString()) : null;
            if (type == null) { Debug.LogError("Resources: " + path + ": unknown asset type"); return null; }
            var asset = (Object)New(type);
            asset._name = last;
            Cache[path] = asset;
            SetMembers(asset, root, ctx);
            return asset;
        }

        static GameObject BuildObject(JsonElement e, Transform parent, string defName, List<(object, JsonElement)> pending, Ctx ctx)
        {
            string name = e.TryGetProperty("name", out var n) ? n.GetString() : defName;
            var comps = e.TryGetProperty("components", out var ce) ? ce.EnumerateArray().ToArray() : new JsonElement[0];
            bool rect = comps.Any(c => TypeName(c) == "RectTransform");
            var go = new GameObject(name, false, rect);
            if (e.TryGetProperty("active", out var a)) go._activeSelf = a.GetBoolean();
            if (e.TryGetProperty("layer", out var l)) go.layer = l.GetInt32();
            if (e.TryGetProperty("tag", out var t)) go.tag = t.GetString();
            if (parent != null) { go._transform._parent = parent; parent._children.Add(go._transform); }
            foreach (var c in comps)
            {
                var tn = TypeName(c);
                if (tn == "Transform" || tn == "RectTransform") { pending.Add((go._transform, c)); continue; }
                var type = ResolveType(tn);
                if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("Resources: " + ctx.Path + ": unknown component type '" + tn + "'"); continue; }
                var comp = (Component)New(type);
                comp._go = go;
                go._comps.Add(comp);
                pending.Add((comp, c));
            }
            if (e.TryGetProperty("children", out var ch))
                foreach (var c in ch.EnumerateArray()) BuildObject(c, go._transform, "GameObject", pending, ctx);
            return go;
        }

        static string TypeName(JsonElement c) => c.TryGetProperty("type", out var t) ? t.GetString() : null;

        // ---- members ----
        static void SetMembers(object target, JsonElement obj, Ctx ctx)
        {
            foreach (var p in obj.EnumerateObject())
            {
                if (p.Name == "type") continue;
                try { SetMember(target, p.Name, p.Value, ctx); }
                catch (Exception e) { Debug.LogError("Resources: " + ctx.Path + ": " + target.GetType().Name + "." + p.Name + ": " + e.Message); }
            }
        }

        static void SetMember(object target, string name, JsonElement v, Ctx ctx)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null && !f.IsStatic) { f.SetValue(target, Convert(v, f.FieldType, ctx, f.GetValue(target))); return; }
            }
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, All);
                if (p != null && p.GetSetMethod(true) != null)
                {
                    p.SetValue(target, Convert(v, p.PropertyType, ctx, p.GetGetMethod(true) != null ? p.GetValue(target) : null));
                    return;
                }
            }
            throw new MissingMemberException("no such field or settable property");
        }

        static float F(JsonElement e) => e.GetSingle();

        static object Convert(JsonElement v, Type t, Ctx ctx, object existing)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal))
                return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? (object)v.GetString() : v.GetDecimal(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2)) { var a = Floats(v); return new Vector2(a[0], a[1]); }
            if (t == typeof(Vector3)) { var a = Floats(v); return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0f); }
            if (t == typeof(Vector4)) { var a = Floats(v); return new Vector4(a[0], a[1], a[2], a[3]); }
            if (t == typeof(Quaternion)) { var a = Floats(v); return a.Length == 4 ? new Quaternion(a[0], a[1], a[2], a[3]) : Quaternion.Euler(a[0], a[1], a[2]); }
            if (t == typeof(Color)) return ToColor(v);
            if (t == typeof(AnimationCurve))
                return new AnimationCurve(v.EnumerateArray().Select(k => { var a = Floats(k); return new Keyframe(a[0], a[1], a.Length > 2 ? a[2] : 0f, a.Length > 3 ? a[3] : 0f); }).ToArray());
            if (typeof(Object).IsAssignableFrom(t)) return Ref(v.GetString(), t, ctx);
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                var ev = existing as UnityEventBase ?? (UnityEventBase)New(t);
                ev.m_PersistentCalls.Clear();
                foreach (var c in v.EnumerateArray()) ev.m_PersistentCalls.Add(Call(c, ctx));
                return ev;
            }
            if (t.IsArray)
            {
                var items = v.EnumerateArray().ToArray();
                var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i], t.GetElementType(), ctx, null), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in v.EnumerateArray()) list.Add(Convert(item, t.GetGenericArguments()[0], ctx, null));
                return list;
            }
            if (t == typeof(object))
                return v.ValueKind switch { JsonValueKind.String => v.GetString(), JsonValueKind.Number => (object)v.GetSingle(), _ => v.GetBoolean() };
            var obj = existing != null && existing.GetType() == t ? existing : New(t);
            SetMembers(obj, v, ctx);
            return obj;
        }

        static float[] Floats(JsonElement v) => v.EnumerateArray().Select(F).ToArray();

        static Color ToColor(JsonElement v)
        {
            if (v.ValueKind == JsonValueKind.Array) { var a = Floats(v); return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1f); }
            var s = v.GetString().TrimStart('#');
            float H(int i) => int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f;
            return new Color(H(0), H(2), H(4), s.Length >= 8 ? H(6) : 1f);
        }

        // "@path" = an asset by Resources path; anything else = an object of this prefab by path from its root.
        static Object Ref(string s, Type t, Ctx ctx)
        {
            if (s == null) return null;
            if (s.StartsWith("@")) return Fit(Load(s.Substring(1)), t, s, true);
            Transform tr = ctx.Root == null ? null : s == "." ? ctx.Root._transform : ctx.Root._transform.Find(s);
            if (tr == null) { Debug.LogError("Resources: " + ctx.Path + ": no object '" + s + "' in the prefab"); return null; }
            return Fit(tr._go, t, s, true);
        }

        internal static Object Fit(Object o, Type t, string what, bool complain)
        {
            Object r = o;
            if (o is GameObject g && !t.IsInstanceOfType(g)) r = typeof(Component).IsAssignableFrom(t) || t.IsInterface ? g.GetComponent(t) : null;
            else if (o != null && !t.IsInstanceOfType(o)) r = null;
            if (r == null && o != null && complain) Debug.LogError("Resources: '" + what + "' has no " + t.Name);
            return r;
        }

        static PersistentCall Call(JsonElement c, Ctx ctx)
        {
            string targetPath = c.TryGetProperty("target", out var tp) ? tp.GetString() : ".";
            string typeName = c.TryGetProperty("type", out var ty) ? ty.GetString() : "GameObject";
            string method = c.GetProperty("method").GetString();
            var type = typeName == "GameObject" ? typeof(GameObject) : ResolveType(typeName);
            if (type == null) throw new Exception("unknown type '" + typeName + "'");
            var call = new PersistentCall { target = Ref(targetPath, type, ctx), methodName = method };
            bool hasArg = c.TryGetProperty("arg", out var arg);
            var m = UnityEventBase.FindMethod(type, method, hasArg ? 1 : 0);
            if (m == null) throw new Exception(type.Name + " has no method " + method);
            var ps = m.GetParameters();
            if (ps.Length == 1)
                call.argument = hasArg ? Convert(arg, ps[0].ParameterType, ctx, null) : ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null;
            return call;
        }

        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null || t.IsValueType
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        // ---- type names: full name, or a short name when one loaded Object type has it ----
        static Dictionary<string, Type> _full;
        static Dictionary<string, List<Type>> _short;
        static int _asmCount;

        static Type ResolveType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (_full == null) { try { Assembly.Load("Assembly-CSharp"); } catch { } Index(); }
            var t = Lookup(name);
            if (t == null && AppDomain.CurrentDomain.GetAssemblies().Length != _asmCount) { Index(); t = Lookup(name); }
            return t;
        }

        static Type Lookup(string name)
        {
            if (_full.TryGetValue(name, out var t)) return t;
            if (!_short.TryGetValue(name, out var l)) return null;
            if (l.Count == 1) return l[0];
            Debug.LogError("Resources: type name '" + name + "' is ambiguous; give the full name");
            return null;
        }

        static void Index()
        {
            _full = new Dictionary<string, Type>();
            _short = new Dictionary<string, List<Type>>();
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            _asmCount = asms.Length;
            foreach (var asm in asms)
            {
                if (asm.IsDynamic) continue;
                Type[] ts;
                try { ts = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                foreach (var t in ts)
                {
                    if (!typeof(Object).IsAssignableFrom(t) || t.FullName == null) continue;
                    _full[t.FullName] = t;
                    if (!_short.TryGetValue(t.Name, out var l)) _short[t.Name] = l = new List<Type>();
                    l.Add(t);
                }
            }
        }
    }
}
