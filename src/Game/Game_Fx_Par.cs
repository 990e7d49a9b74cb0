/*
 * Particle version of Game_Fx with two uses. When both _left and _right are assigned, onInit hides
 * both and setDir shows one of them, depending on which side of the camera the direction points.
 * end stops emission and checks every frame until no live particles remain in the relevant
 * systems, then destroys the object. Without that pair, setDir falls back to the base behaviour
 * and end waits on all particle systems under this object.
 */
namespace Game {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using CommonCode;
    using DG.Tweening;

    public class Game_Fx_Par : Game_Fx {
        [SerializeField] ParticleSystem _left;
        [SerializeField] ParticleSystem _right;

        /// <summary>
        /// Runs from Awake, so both variants are hidden before Start or any setDir call.
        /// </summary>
        protected override void onInit() {
            if (_left != null && _right != null) {
                _left.gameObject.to(false);
                _right.gameObject.to(false);
            }
        }

        public override void setDir(Vector3 dir) {
            if (_left != null && _right != null) {
                // dir is a direction, so the camera's translation is left out (w is 0); positive
                // local x selects the right variant.
                var localDir = (Camera.main.transform.worldToLocalMatrix * dir);
                // A local x of exactly 0 shows the left variant. Calling setDir with opposite
                // directions can leave both variants shown.
                if (localDir.x > 0f) {
                    _right.gameObject.to(true);
                }
                else {
                    _left.gameObject.to(true);
                }
            }
            else {
                base.setDir(dir);
            }
        }

        public override void end() {
            // Coroutines can't start on an inactive object, for example one still inside its
            // _delay; it has no live particles yet, so it ends at once.
            if (gameObject.activeInHierarchy == false) { base.end(); return; }
            // Children are detached before waiting, so their effects are not destroyed along with
            // this one.
            if (_destroyWithSubObj == false) {
                detachChildren();
            }
            StartCoroutine(coEnd());
        }

        IEnumerator coEnd() {
            if (_left != null && _right != null) {
                _left.Stop(true);
                _right.Stop(true);
                // Collected from active objects only, so a variant that setDir never showed adds
                // no systems to wait on.
                var leftList = _left.GetComponentsInChildren<ParticleSystem>();
                var rightList = _right.GetComponentsInChildren<ParticleSystem>();
                while (true) {
                    bool alive = false;
                    for (int i = 0; i < leftList.Length; i++) {
                        var par = leftList[i];
                        if (par.particleCount > 0) {
                            alive = true;
                            break;
                        }
                    }
                    if (alive == false) {
                        for (int i = 0; i < rightList.Length; i++) {
                            var par = rightList[i];
                            if (par.particleCount > 0) {
                                alive = true;
                                break;
                            }
                        }
                    }
                    if (alive == false) {
                        break;
                    }
                    // Waits one frame before counting the particles again.
                    yield return null;
                }
                gameObject.safeDestroy();
            }
            else {
                var parList = GetComponentsInChildren<ParticleSystem>();
                // This branch needs a ParticleSystem on this same GameObject. Stop(true) also
                // stops its children, whose systems were listed just before.
                GetComponent<ParticleSystem>().Stop(true);
                while (true) {
                    bool alive = false;
                    for (int i = 0, imax = parList.Length; i < imax; i++) {
                        var par = parList[i];
                        if (par.particleCount > 0) {
                            alive = true;
                            break;
                        }
                    }
                    if (alive == false) {
                        break;
                    }
                    yield return null;
                }
                gameObject.safeDestroy();
            }
        }
    }
}
