/*
 * Drives local scale from the base Tween's curvePercent, either multiplying the scale found at
 * Start or setting the scale outright.
 */
using UnityEngine;
using DG.Tweening;

namespace CommonCode
{
    public class TweenScale : Tween
    {

        [SerializeField]
        private Vector3 _from = new Vector3(1, 1, 1);

        [SerializeField]
        private Vector3 _to = new Vector3(1, 1, 1);

        [SerializeField]
        private bool _isRelative = true;

        private Vector3 _dis;
        private Transform _trans;
        private Vector3 _oriScale;

        override protected void onAwake()
        {
            _trans = base.transform;
        }

        void Start()
        {
            _dis = _to - _from;
            _oriScale = _trans.localScale;
            // Applying once here sets the starting scale before the first tween update.
            onUpdate();
        }

        override protected void onUpdate()
        {
            // Example: a start scale of (2,2,2), _from (1,1,1), _to (1.5,1.5,1.5) and curvePercent
            // 0.5 give (2.5,2.5,2.5).
            if (_isRelative)
            {
                // Relative mode multiplies the starting scale by the tween value, so _from of one
                // means "start from the original scale".
                Vector3 val = Vector3.Scale(_oriScale, _from + _dis * curvePercent);
                _trans.localScale = val;
            }

            else
            {
                // Absolute mode ignores the scale the object had at Start.
                Vector3 val = _from + _dis * curvePercent;
                _trans.localScale = val;
            }
        }
    }
}
