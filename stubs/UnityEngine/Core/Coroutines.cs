// Stand-in for the Unity engine (not Unity's code): yield instructions, Coroutine and async operations.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) => _seconds = seconds;
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal int _frame;
        internal double _until = -1;
        internal Coroutine _waitCo;
        internal AsyncOperation _waitOp;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            _owner = owner;
            _root = root;
            _stack.Push(root);
        }
    }

    public class AsyncOperation
    {
        readonly int _frame = Time.frameCount;
        /// <summary>
        /// This stub reports done from the next frame on, whatever was asked for; Unity's isDone
        /// turns true only when the operation has finished.
        /// </summary>
        public bool isDone => Time.frameCount > _frame;
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        readonly Object _asset;
        internal ResourceRequest(Object asset) => _asset = asset;
        public Object asset => _asset;
    }
}
