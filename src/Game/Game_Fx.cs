/*
 * Base lifetime for spawned effects. Start can move the effect up one parent level and applies a
 * fixed angle plus random offset, rotation and scale. After an optional _delay, during which the
 * object is hidden, it runs a linear 0-to-1 tween over _time that feeds onUpdate and then calls
 * end. end detaches child effects unless _destroyWithSubObj is set, then destroys the object.
 * setDir forwards to every Game_Fx gathered in Awake.
 */
namespace Game {
    using UnityEngine;
    using CommonCode;
    using DG.Tweening;

    public class Game_Fx : MonoBehaviour {
        [SerializeField] bool _indieOnStart;
        [SerializeField] protected float _time;
        [SerializeField] float _delay;
        [SerializeField] ValMinMax _randScale = new ValMinMax(1f, 1f);
        [SerializeField] Vector3 _fixedAngle;
        [SerializeField] Vector3 _randOffset;
        [SerializeField] Vector3 _randRotation;
        [SerializeField] protected bool _destroyWithSubObj;
        protected Transform _trans;
        protected Tweener _tweenLife;
        /// <summary>
        /// Gathered in Awake from active objects; it includes this component itself.
        /// </summary>
        Game_Fx[] _fxList;
        Vector3 _initScale;

        void Awake() {
            _trans = transform;
            _fxList = GetComponentsInChildren<Game_Fx>();
            onInit();
        }

        void OnDestroy() {
            if (_tweenLife != null) {
                _tweenLife.Kill();
            }
        }

        protected virtual void onInit(){}
        protected virtual void onUpdate(float tweenRate){}

        public Transform rTrans {
            get { return _trans; }
        }

        void Start() {
            // Moves the effect to its grandparent, so it no longer follows its spawner.
            if (_indieOnStart && _trans.parent != null) {
                _trans.parent = _trans.parent.parent;
            }

            if (_fixedAngle != Vector3.zero) {
                _trans.localEulerAngles = _fixedAngle;
            }

            _trans.localPosition += new Vector3(
                _randOffset.x.rand(),
                _randOffset.y.rand(),
                _randOffset.z.rand());

            _trans.localEulerAngles += new Vector3(
                _randRotation.x.rand(),
                _randRotation.y.rand(),
                _randRotation.z.rand());

            _trans.localScale *= _randScale.RandVal;
            _initScale = _trans.localScale;

            if (_delay > 0f) {
                // Hidden while waiting. _tweenLife holds the delay call, so OnDestroy kills it and
                // the callback never fires on a destroyed object.
                gameObject.to(false);
                _tweenLife = CommonCode.Ex.delayCall(_delay, delegate () {
                    gameObject.to(true);
                    life();
                });
            }
            else {
                life();
            }
        }

        protected virtual void life() {
            // With _time at zero or below no tween starts, and the effect stays until something
            // calls end().
            if (_time > 0f) {
                _tweenLife = DOTween.To(() => 0f, delegate (float val) {
                    onUpdate(val);
                }, 1f, _time)
                .SetEase(Ease.Linear)
                .OnComplete(delegate () {
                    end();
                });
            }
        }

        protected void detachChildren() {
            // Includes inactive children and skips this component. Each child effect moves to this
            // object's parent, so it outlives the destroy.
            var childList = GetComponentsInChildren<Game_Fx>(true);
            foreach (var child in childList) {
                if (child == this) { continue; }
                child.rTrans.parent = _trans.parent;
            }
        }

        public virtual void end() {
            if (_destroyWithSubObj == false) {
                detachChildren();
            }
            gameObject.safeDestroy();
        }

        public virtual void setDir(Vector3 dir) {
            if (_fxList.Length > 0) {
                foreach (var fx in _fxList) {
                    fx.setDirImpl(dir);
                }
            }
        }

        protected virtual void setDirImpl(Vector3 dir) {
            // An effect with a fixed angle keeps its orientation. Otherwise its local x axis is
            // pointed along dir.
            if (_fixedAngle != Vector3.zero) {
                return;
            }
            _trans.right = dir;
        }
    }
}
