/*
 * Plays camera-attached visual effects on request through one public entry, show, which maps an
 * eCamFxType value to a private handler. Most handlers start or stop a serialized particle system.
 * Two handlers run a Spine animation on an object that is hidden again when the animation
 * completes. One handler enables and configures a ScreenEffect_Hsb component. Awake registers this
 * instance in Glb, caches the screen effect and disables it, and Start stops the random-award
 * particles. The laud effect also keeps repositioning itself over a followed transform until it is
 * hidden or that transform is null.
 */
namespace Game {
    using System;
    using UnityEngine;
    using CommonCode;

    public class Game_CamFx : MonoBehaviour {
        [SerializeField] ParticleSystem _spdLine;
        [SerializeField] ParticleSystem _awardExplode;
        [SerializeField] ParticleSystem _cakeExplode;
        [SerializeField] ParticleSystem _cakeSmallExplode;
        [SerializeField] ParticleSystem _mist;
        [SerializeField] ParticleSystem _mistSmall;
        [SerializeField] ParticleSystem _spdLine_fail;
        [SerializeField] Spine.Unity.SkeletonAnimation _lose_hint;
        [SerializeField] Spine.Unity.SkeletonAnimation _laud;
        [SerializeField] ParticleSystem _randAward;
        [SerializeField] ParticleSystem _randAwardLight;
        /// <summary>
        /// Found on the same GameObject in Awake and kept disabled until a screenEffect request
        /// turns it on.
        /// </summary>
        ScreenEffect_Hsb _screenEffect;
        Vector3 _laudPosInit;

        /// <summary>
        /// Reads the instance that Awake stores in Glb, so it returns whichever Game_CamFx woke
        /// most recently.
        /// </summary>
        public static Game_CamFx Inst { get { return Glb<Game_CamFx>.Inst; } }

        void Awake() {
            Glb<Game_CamFx>.Inst = this;
            _screenEffect = GetComponent<ScreenEffect_Hsb>();
            _screenEffect.enabled = false;
            _laudPosInit = _laud.transform.localPosition;
        }

        void Start() {
            _randAward.Stop(true);
        }

        /// <summary>
        /// bOn is ignored by the one-shot types (cake_explode, cakeSmall_explode, spd_line_fail,
        /// lose_hint, laud). data is read only by laud and screenEffect, and an enum value not
        /// listed here does nothing.
        /// </summary>
        public void show(eCamFxType eType, bool bOn = true, params object[] data) {
            switch (eType) {
                case eCamFxType.spd_line: {
                    fx_spdLine(bOn);
                } break;
                case eCamFxType.award_explode: {
                    fx_awardExplode(bOn);
                } break;
                case eCamFxType.cake_explode: {
                    fx_cakeExplode();
                } break;
                case eCamFxType.cakeSmall_explode: {
                    fx_cakeSmallExplode();
                } break;
                case eCamFxType.mist: {
                    fx_mist(bOn);
                } break;
                case eCamFxType.mistSmall: {
                    fx_mistSmall(bOn);
                } break;
                case eCamFxType.spd_line_fail: {
                    fx_spdLine_fail();
                } break;
                case eCamFxType.lose_hint: {
                    fx_loseHint();
                } break;
                case eCamFxType.laud: {
                    fx_laud(data);
                } break;
                case eCamFxType.randAward: {
                    fx_randAward(bOn);
                } break;
                case eCamFxType.randAwardLight: {
                    fx_randAwardLight(bOn);
                } break;
                case eCamFxType.screenEffect: {
                    ef_screenEffect(bOn, data);
                } break;
            }
        }

        void fx_spdLine(bool bOn) {
            if (bOn) {
                // The true argument also plays the child particle systems, and the matching
                // Stop(true) stops them too.
                _spdLine.Play(true);
            }
            else {
                _spdLine.Stop(true);
            }
        }

        void fx_awardExplode(bool bOn) {
            if (bOn) {
                _awardExplode.Play(true);
            }
            else {
                _awardExplode.Stop(true);
            }
        }

        void fx_cakeExplode() {
            _cakeExplode.Play(true);
        }

        void fx_cakeSmallExplode() {
            _cakeSmallExplode.Play(true);
        }

        void fx_mist(bool bOn) {
            if (bOn) {
                _mist.Play(true);
            }
            else {
                _mist.Stop(true);
            }
        }

        void fx_mistSmall(bool bOn) {
            if (bOn) {
                _mistSmall.Play(true);
            }
            else {
                _mistSmall.Stop(true);
            }
        }

        void fx_spdLine_fail() {
            _spdLine_fail.Play(true);
        }

        void fx_loseHint() {
            Ex_GameObject.to(_lose_hint.gameObject, true);
            // Each call shows the object and attaches a new Complete handler to the returned track
            // entry, which hides the object once clip "rc2" ends.
            _lose_hint.state.SetAnimation(0, "rc2", false).Complete += delegate {
                Ex_GameObject.to(_lose_hint.gameObject, false);
            };
        }

        void fx_laud(object[] data) {
            // data[0] is the animation name, falling back to "good", and data[1] is the Transform
            // to follow, falling back to null.
            var strEmot = data.getVal<string>(0, "good");
            var chaseTrans = data.getVal<Transform>(1, null);

            var ori = Vector3.zero;
            // Rolls the badge a random -30 to 30 degrees about z, so repeated lauds do not look
            // identical.
            ori.z = UnityEngine.Random.Range(-30f, 30f);
            _laud.transform.localEulerAngles = ori;
            Ex_GameObject.to(_laud.gameObject, true);
            _laud.state.SetAnimation(0, strEmot, false).Complete += delegate {
                Ex_GameObject.to(_laud.gameObject, false);
            };

            var camTrans = Camera.main.transform;
            CommonCode.Ex.coFunc("laud chase", () => {
                if (_laud.gameObject.activeSelf == false || chaseTrans == null) { return true; }
                // Expresses the followed target's world position in the camera's local space, and
                // that value becomes the badge's localPosition.
                var pos = camTrans.worldToLocalMatrix.MultiplyPoint3x4(chaseTrans.position);
                _laud.transform.localPosition = pos;
                // The lambda returns true once the badge has been hidden by its Complete handler
                // or the target is null. Otherwise it moves the badge and returns false.
                return false;
            }, -1f);
        }

        void fx_randAward(bool bOn) {
            if (bOn) {
                _randAward.Play(true);
            }
            else {
                _randAward.Stop(true);
            }
        }

        void fx_randAwardLight(bool bOn) {
            if (bOn) {
                _randAwardLight.Play(true);
            }
            else {
                _randAwardLight.Stop(true);
            }
        }

        void ef_screenEffect(bool bOn, params object[] data) {
            _screenEffect.enabled = bOn;
            if (bOn) {
                // data must hold exactly [Vector3, Vector3, float, AnimationCurve] in that order.
                // A boxed double or a shorter array makes these casts or indexes throw.
                _screenEffect.ChangeColor((Vector3)data[0], (Vector3)data[1], (float)data[2], (AnimationCurve)data[3]);
            }
        }
    }
}
