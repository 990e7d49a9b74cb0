/*
 * Jitters an object's local position around fixed base values, and also its rotation and scale
 * when _isRan is set. Each channel tweens to a random offset within plus or minus the matching Vc3
 * extents, tweens back to its base, and repeats through completion callbacks. The three channels
 * loop independently, each with its own duration. OnEnable starts the loops and OnDisable kills
 * the tweens held in _posAni, _rotAni and _scaleAni, so enabling again starts fresh loops instead
 * of stacking them.
 */
using UnityEngine;
using DG.Tweening;

namespace CommonCode
{
    public class TweenRotRan : MonoBehaviour
    {
        [SerializeField]
        private bool _isRan;
        [SerializeField]
        private Vector3 _posStart = Vector3.zero;
        [SerializeField]
        private Vector3 _rotStart = Vector3.zero;
        [SerializeField]
        private Vector3 _scaleStart = Vector3.zero;
        [SerializeField]
        private Vector3 _posVc3 = Vector3.zero;
        [SerializeField]
        private Vector3 _rotVc3 = Vector3.zero;
        [SerializeField]
        private Vector3 _scaleVc3 = Vector3.one;
        [SerializeField]
        private float _durTimePos = 0.1f;
        [SerializeField]
        private float _durTimeRot = 0.1f;
        [SerializeField]
        private float _durTimeScale = 0.1f;

        private Vector3 _startPos;
        private Vector3 _startRot;
        private Vector3 _startScale;
        private Transform _trans;
        private Tweener _posAni;
        private Tweener _rotAni;
        private Tweener _scaleAni;

        private void Awake()
        {
            _trans = transform;
            // Base values come from the serialized Start fields rather than from the transform,
            // and are copied only here, so edits made after Awake are not picked up.
            _startPos = _posStart;
            _startRot = _rotStart;
            _startScale = _scaleStart;
        }

        private void OnEnable()
        {
            StartPosAni();
            StartRotAni();
            StartScaleAni();
        }

        private void StartPosAni()
        {
            // Both branches pick the same random target, so position moves whether or not _isRan
            // is set.
            if (_isRan)
            {
                // Unity's float Random.Range includes both ends: _posVc3.x of 0.5 gives an x
                // offset anywhere from -0.5 to 0.5, and a zero extent leaves that axis at its base
                // value.
                var targetX = Random.Range(-_posVc3.x, _posVc3.x);
                var targetY = Random.Range(-_posVc3.y, _posVc3.y);
                var targetZ = Random.Range(-_posVc3.z, _posVc3.z);
                _posAni = _trans.DOLocalMove(_startPos + new Vector3(targetX, targetY, targetZ), _durTimePos).OnComplete(() =>
                {
                    ReturnPosAni();
                });
            }
            else
            {
                var targetX = Random.Range(-_posVc3.x, _posVc3.x);
                var targetY = Random.Range(-_posVc3.y, _posVc3.y);
                var targetZ = Random.Range(-_posVc3.z, _posVc3.z);
                _posAni = _trans.DOLocalMove(_startPos + new Vector3(targetX, targetY, targetZ), _durTimePos).OnComplete(() =>
                {
                    ReturnPosAni();
                });
            }
            
        }

        private void StartRotAni()
        {
            // Rotation and scale loop only when _isRan is true; otherwise these methods do nothing
            // and the transform keeps its current rotation or scale.
            if (_isRan)
            {
                var targetX = Random.Range(-_rotVc3.x, _rotVc3.x);
                var targetY = Random.Range(-_rotVc3.y, _rotVc3.y);
                var targetZ = Random.Range(-_rotVc3.z, _rotVc3.z);
                // RotateMode.Fast turns the shortest way to the target angles.
                _rotAni = _trans.DOLocalRotate(_startRot + new Vector3(targetX, targetY, targetZ), _durTimeRot, RotateMode.Fast).OnComplete(() =>
                {
                    ReturnRotAni();
                });
            }
            
        }

        private void StartScaleAni()
        {
            if (_isRan)
            {
                var targetX = Random.Range(-_scaleVc3.x, _scaleVc3.x);
                var targetY = Random.Range(-_scaleVc3.y, _scaleVc3.y);
                var targetZ = Random.Range(-_scaleVc3.z, _scaleVc3.z);
                // Scale offsets are added to _startScale, so _scaleStart (1,1,1) with _scaleVc3
                // (0.1,0.1,0.1) varies each axis between 0.9 and 1.1.
                _scaleAni = transform.DOScale(_startScale + new Vector3(targetX ,targetY, targetZ), _durTimeScale).OnComplete(() =>
                {
                    ReturnScaleAni();
                });
            }
          
        }

        /// <summary>
        /// Returns to the base value and, on arrival, picks a new random target through
        /// StartPosAni, which closes the loop.
        /// </summary>
        private void ReturnPosAni()
        {
            _posAni = _trans.DOLocalMove(_startPos, _durTimePos).OnComplete(() =>
            {
                StartPosAni();
            });
        }

        private void ReturnRotAni()
        {
            _rotAni = _trans.DOLocalRotate(_startRot, _durTimeRot, RotateMode.Fast).OnComplete(() =>
            {
                StartRotAni();
            });
        }

        private void ReturnScaleAni()
        {
            _scaleAni = transform.DOScale(_startScale, _durTimeScale).OnComplete(() =>
            {
                StartScaleAni();
            });
        }

        private void StopAni()
        {
            // The null checks cover channels that never started, such as rotation and scale when
            // _isRan is false.
            if (_posAni != null)
            {
                _posAni.Kill();
            }
            if (_rotAni != null)
            {
                _rotAni.Kill();
            }
            if (_scaleAni != null)
            {
                _scaleAni.Kill();
            }
        }

        private void OnDisable()
        {
            StopAni();
        }
    }
}
