/*
 * Moves the object's local position to _to and then bounces it between _from and _to forever with
 * DOTween, each leg lasting _duration. This only happens when _isMoveStart is set. Start runs the
 * first leg with a shortened time, and AniStart chains the loop through completion callbacks.
 * _moveAni is reassigned with every new leg, so OnDestroy can kill whichever leg is running.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace CommonCode
{
    public class TweenPos_Star : MonoBehaviour
    {
        [SerializeField]
        private float _duration;

        [SerializeField]
        private Vector3 _from;

        [SerializeField]
        private Vector3 _to;

        [SerializeField]
        private bool _isRelative = true;

        [SerializeField]
        private bool _isMoveStart = true;

        [SerializeField]
        private float _cdPlay;

        Vector3 _dis;
        Transform _trans;
        Vector3 _oriPos;

        bool isCanMove = false;

        Tweener _moveAni = null;

        void Awake()
        {
            _trans = transform;
        }

        void Start()
        {
            _dis = _to - _from;
            _oriPos = _trans.localPosition;
            _cdPlay = 0;
            if(_isMoveStart==true)
            {
                if (_cdPlay>0)
                {
                    Ex.delayCall(_cdPlay, () => {
                        _moveAni = _trans.DOLocalMove(_to, _duration * Math.Abs((transform.localPosition - _to).sqrMagnitude / _dis.sqrMagnitude)).OnComplete(() =>
                        {
                            AniStart();
                        });
                    });
                }
                else
                {
                    // The first leg's time is scaled by how much of the y distance is left: with
                    // _duration 2, _from.y 0, _to.y 10 and the object at y 5, it lasts 2 * 5 / 10
                    // = 1 second.
                    _moveAni = _trans.DOLocalMove(_to, _duration * Math.Abs((transform.localPosition.y - _to.y) / _dis.y)).OnComplete(() =>
                    {
                        AniStart();
                    });
                }

            }

        }

        private void AniStart()
        {
            // Stops whatever tween _moveAni still points at before the next cycle replaces it.
            if(_moveAni!=null)
            {
                _moveAni.Kill();
            }
            // Each cycle goes to _from, then back to _to, and calls AniStart again, so the loop
            // never ends on its own; only killing _moveAni stops it.
            _moveAni = _trans.DOLocalMove(_from, _duration).SetEase(Ease.Flash).OnComplete(()=> {
                _moveAni = _trans.DOLocalMove(_to, _duration).SetEase(Ease.Flash).OnComplete(() => {
                    AniStart();
                });
            });
        }

        void OnDestroy()
        {
            // Killing the current leg is enough, because each later leg is created in the previous
            // leg's completion callback.
            if(_moveAni!=null)
            {
                _moveAni.Kill();
            }
        }
    }
}
