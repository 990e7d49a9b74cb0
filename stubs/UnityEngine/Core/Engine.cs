// Stand-in for the Unity engine (not Unity's code): scene list, lifecycle calls, player loop, coroutines, invokes, deferred destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Hooks { internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnRenderObject; }

    internal static class Engine
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal static readonly List<Collider> Colliders = new List<Collider>();
        internal static readonly List<Rigidbody> Bodies = new List<Rigidbody>();
        internal static readonly List<Camera> Cameras = new List<Camera>();
        static readonly List<Component> Updaters = new List<Component>(), Starts = new List<Component>();
        static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string name, double at)> Invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Object> DestroyQueue = new List<Object>();
        static readonly List<(Object o, double at)> Timed = new List<(Object, double)>();
        static readonly Dictionary<Type, Hooks> HookCache = new Dictionary<Type, Hooks>();
        static bool _dirty;

        // ---- reflection-found messages ----
        internal static Hooks HooksOf(Type t)
        {
            if (HookCache.TryGetValue(t, out var h)) return h;
            h = new Hooks
            {
                Awake = Method(t, "Awake"), OnEnable = Method(t, "OnEnable"), Start = Method(t, "Start"), Update = Method(t, "Update"),
                LateUpdate = Method(t, "LateUpdate"), OnDisable = Method(t, "OnDisable"), OnDestroy = Method(t, "OnDestroy"),
                OnRenderObject = Method(t, "OnRenderObject"),
            };
            return HookCache[t] = h;
        }

        internal static MethodInfo Method(Type t, string name)
        {
            for (; t != null && t != typeof(Component); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        internal static void Call(object target, MethodInfo m, params object[] args)
        {
            if (m == null) return;
            try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- lifecycle ----
        internal static void Attach(Component c)
        {
            switch (c)
            {
                case Collider x: Colliders.Add(x); break;
                case Rigidbody x: Bodies.Add(x); break;
                case Camera x: Cameras.Add(x); break;
            }
        }

        static bool Live(Component c) => !c._destroyed && c._go.activeInHierarchy && (!(c is Behaviour b) || b._enabled);

        internal static void ComeAlive(Component c)
        {
            if (c._destroyed) return;
            if (!c._awake)
            {
                c._awake = true;
                var h = HooksOf(c.GetType());
                if (h.Update != null || h.LateUpdate != null || h.OnRenderObject != null) Updaters.Add(c);
                Call(c, h.Awake);
            }
            if (!c._enabledCalled && Live(c)) Enable(c);
        }

        internal static void Enable(Component c)
        {
            c._enabledCalled = true;
            var h = HooksOf(c.GetType());
            if (!c._started && !c._startQueued && (h.Start != null || h.Update != null || h.LateUpdate != null))
            {
                c._startQueued = true;
                Starts.Add(c);
            }
            Call(c, h.OnEnable);
        }

        internal static void Disable(Component c)
        {
            c._enabledCalled = false;
            Call(c, HooksOf(c.GetType()).OnDisable);
        }

        // The object has just become active in the hierarchy: Awake/OnEnable object by object, parents first.
        internal static void Activate(GameObject go)
        {
            if (!go._scene) return;
            foreach (var c in go._comps.ToArray())
            {
                if (!go.activeInHierarchy) return;
                ComeAlive(c);
            }
            foreach (var ch in go._transform._children.ToArray())
                if (ch._go._activeSelf && go.activeInHierarchy) Activate(ch._go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go._comps.ToArray())
            {
                if (c._enabledCalled) Disable(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
            }
            foreach (var ch in go._transform._children.ToArray())
                if (ch._go._activeSelf) Deactivate(ch._go);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!go._scene || go._destroyed) return;
            bool now = go.activeInHierarchy;
            if (now && !was) Activate(go);
            else if (!now && was) Deactivate(go);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb._destroyed || !mb._go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(mb, routine);
            Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co._done)
            {
                var top = co._stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co._done = true; return; }
                if (co._done) return;
                if (!more)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) co._done = true;
                    continue;
                }
                object y = top.Current;
                co._frame = Time.frameCount;
                co._until = -1;
                co._waitCo = null;
                co._waitOp = null;
                if (y is IEnumerator sub) { co._stack.Push(sub); continue; }
                if (y is WaitForSeconds w) co._until = Time._time + w._seconds;
                else if (y is Coroutine c) co._waitCo = c;
                else if (y is AsyncOperation op) co._waitOp = op;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co._waitCo != null) return co._waitCo._done;
            if (co._waitOp != null) return co._waitOp.isDone;
            return Time.frameCount > co._frame && (co._until < 0 || Time._time + 1e-6 >= co._until);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
        {
            foreach (var co in Coroutines)
                if (ReferenceEquals(co._owner, mb) && match(co)) co._done = true;
        }

        // ---- invokes ----
        internal static void Invoke(MonoBehaviour mb, string name, float time) => Invokes.Add((mb, name, Time._time + time));
        internal static void CancelInvoke(MonoBehaviour mb) => Invokes.RemoveAll(i => ReferenceEquals(i.mb, mb));

        // ---- destroy ----
        internal static void Destroy(Object o, float t)
        {
            if (!Object.Alive(o)) return;
            if (t > 0f) Timed.Add((o, Time._time + t));
            else DestroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            _dirty = true;
            switch (o)
            {
                case GameObject go:
                    Teardown(go);
                    go._transform._parent?._children.RemoveAll(c => ReferenceEquals(c, go._transform));
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the game object instead.");
                    break;
                case Component c:
                    if (c._enabledCalled) Disable(c);
                    if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); CancelInvoke(mb); }
                    if (c._awake) Call(c, HooksOf(c.GetType()).OnDestroy);
                    c._destroyed = true;
                    c._go._comps.RemoveAll(x => ReferenceEquals(x, c));
                    break;
                default:
                    o._destroyed = true;
                    break;
            }
        }

        static void Teardown(GameObject go)
        {
            var comps = go._comps.ToArray();
            foreach (var c in comps)
            {
                if (c._enabledCalled) Disable(c);
                if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); CancelInvoke(mb); }
            }
            foreach (var c in comps)
                if (c._awake && !c._destroyed) Call(c, HooksOf(c.GetType()).OnDestroy);
            foreach (var ch in go._transform._children.ToArray())
                if (!ch._go._destroyed) Teardown(ch._go);
            foreach (var c in go._comps) c._destroyed = true;
            go._destroyed = true;
        }

        // ---- the frame ----
        internal static void Frame()
        {
            Time.Advance();
            RunStarts();
            RunUpdates(false);
            RunCoroutines();
            Host.RaiseUpdating();
            RunInvokes();
            RunBodies();
            RunUpdates(true);
            // One camera renders a frame: OnRenderObject follows LateUpdate.
            foreach (var c in Updaters.ToArray()) if (c._started && Live(c)) Call(c, HooksOf(c.GetType()).OnRenderObject);
            RunDestroys();
        }

        static void RunStarts()
        {
            while (Starts.Count > 0)
            {
                var batch = Starts.ToArray();
                Starts.Clear();
                foreach (var c in batch)
                {
                    c._startQueued = false;
                    if (c._started || !Live(c)) continue;
                    c._started = true;
                    // The returned value is dropped, so a Start written as an IEnumerator never
                    // runs its body in this stub, while Unity runs such a Start as a coroutine.
                    Call(c, HooksOf(c.GetType()).Start);
                }
            }
        }

        static void RunUpdates(bool late)
        {
            foreach (var c in Updaters.ToArray())
            {
                if (!c._started || !Live(c)) continue;
                var h = HooksOf(c.GetType());
                Call(c, late ? h.LateUpdate : h.Update);
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (co._done) continue;
                if (co._owner._destroyed || !co._owner._go.activeInHierarchy) { co._done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            Coroutines.RemoveAll(c => c._done);
        }

        static void RunInvokes()
        {
            foreach (var i in Invokes.ToArray())
            {
                if (Time._time + 1e-6 < i.at) continue;
                int k = Invokes.FindIndex(x => ReferenceEquals(x.mb, i.mb) && x.name == i.name && x.at == i.at);
                if (k < 0) continue;
                Invokes.RemoveAt(k);
                if (i.mb._destroyed) continue;
                var m = Method(i.mb.GetType(), i.name);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
                else Call(i.mb, m);
            }
        }

        /// <summary>
        /// Bodies move once per rendered frame by deltaTime, after Update and coroutines, and
        /// nothing here resolves contacts; Unity steps physics at a fixed timestep before Update
        /// and resolves collisions.
        /// </summary>
        static void RunBodies()
        {
            float dt = Time.deltaTime;
            foreach (var rb in Bodies.ToArray())
            {
                if (rb._destroyed || rb.isKinematic || !rb._go.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += Physics.gravity * dt;
                var t = rb.transform;
                t.position += rb.velocity * dt;
                float w = rb.angularVelocity.magnitude;
                if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity / w) * t.rotation;
            }
        }

        static void RunDestroys()
        {
            for (int i = 0; i < Timed.Count; i++)
                if (Time._time + 1e-6 >= Timed[i].at) { DestroyQueue.Add(Timed[i].o); Timed.RemoveAt(i--); }
            while (DestroyQueue.Count > 0)
            {
                var batch = DestroyQueue.ToArray();
                DestroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            if (!_dirty) return;
            _dirty = false;
            Scene.RemoveAll(g => g._destroyed);
            Updaters.RemoveAll(c => c._destroyed);
            Colliders.RemoveAll(c => c._destroyed);
            Bodies.RemoveAll(c => c._destroyed);
            Cameras.RemoveAll(c => c._destroyed);
        }

        /// <summary>
        /// Everything is dropped without calling OnDisable or OnDestroy, which Unity does call on a
        /// scene's objects when it unloads that scene.
        /// </summary>
        internal static void Reset()
        {
            foreach (var go in Scene)
            {
                go._destroyed = true;
                foreach (var c in go._comps) c._destroyed = true;
            }
            foreach (var co in Coroutines) co._done = true;
            Scene.Clear(); Colliders.Clear(); Bodies.Clear(); Cameras.Clear(); Updaters.Clear(); Starts.Clear();
            Coroutines.Clear(); Invokes.Clear(); DestroyQueue.Clear(); Timed.Clear();
            _dirty = false;
        }

        // Active scene object by name or 'A/B/C' path, in creation order.
        internal static GameObject FindActive(string path, bool stripClone)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool rooted = path.StartsWith("/");
            var parts = path.Trim('/').Split('/');
            foreach (var go in Scene)
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                var t = go._transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t != null; i--, t = t._parent)
                    if (NameOf(t._go, stripClone) != parts[i]) break;
                if (i < 0 && (!rooted || t == null)) return go;
            }
            return null;
        }

        static string NameOf(GameObject g, bool strip)
        {
            var n = g._name ?? "";
            while (strip && n.EndsWith("(Clone)")) n = n.Substring(0, n.Length - 7);
            return n;
        }
    }
}
