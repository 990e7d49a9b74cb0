// Stand-in for the Unity engine (not Unity's code): Component, Behaviour and MonoBehaviour.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;
        internal bool _awake, _started, _startQueued, _enabledCalled;

        public GameObject gameObject => Alive(this) ? _go : throw new MissingReferenceException(GetType().Name);
        public Transform transform => Alive(this) ? _go?._transform : throw new MissingReferenceException(GetType().Name);
        /// <summary>
        /// Unlike Unity, which throws MissingReferenceException for a destroyed component, these
        /// lookups still search its former GameObject.
        /// </summary>
        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_go == null || !_go._scene || _destroyed || !_awake || !_go.activeInHierarchy) return;
                if (value && !_enabledCalled) Engine.Enable(this);
                else if (!value && _enabledCalled) Engine.Disable(this);
            }
        }
        public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) { if (routine != null) Engine.StopCoroutines(this, c => c._root == routine); }
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
        public void CancelInvoke() => Engine.CancelInvoke(this);
    }
}
