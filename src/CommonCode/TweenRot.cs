/*
 * Drives local Euler angles from the base Tween's curvePercent, either as an offset on the
 * rotation the object had at Start or as absolute angles.
 */
using UnityEngine;

namespace CommonCode
{
    public class TweenRot : Tween
    {

        [SerializeField]
        private Vector3 _from;

        [SerializeField]
        private Vector3 _to;

        [SerializeField]
        private bool _isRelative = true;

        private Vector3 _dis;
        private Transform _trans;
        private Vector3 _oriRot;

        override protected void onAwake()
        {
            _trans = base.transform;
        }

        void Start()
        {
            _dis = _to - _from;
            _oriRot = _trans.localEulerAngles;
            // Applying once here puts the object at its starting pose right away.
            onUpdate();
        }

        override protected void onUpdate()
        {
            if (_isRelative)
            {
                // Example: start angles (0,90,0), _from zero, _to (0,0,45) and curvePercent 0.5
                // give (0,90,22.5).
                Vector3 val = _oriRot + _from + _dis * curvePercent;
                _trans.localEulerAngles = val;
            }

            else
            {
                Vector3 val = _from + _dis * curvePercent;
                _trans.localEulerAngles = val;
            }
        }
    }
}
