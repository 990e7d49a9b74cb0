/*
 * Controls one candle model. It plays named clips on its child Animation and sets "_Bright"
 * through a MaterialPropertyBlock seeded from the renderer's current block, which keeps the
 * override per renderer. On dead() it plays clip "4", stops the flame particles, shows the end
 * particles and plays the blow sound. Awake hides the end particles until then.
 */
namespace Game {
    using UnityEngine;
    using CommonCode;
    using DG.Tweening;

    public class Game_CandleSample : MonoBehaviour {
        [SerializeField] ParticleSystem _par;
        [SerializeField] ParticleSystem _parEnd;
        [SerializeField] Renderer _render;
        Animation _ani;
        MaterialPropertyBlock _matBlock;

        void Awake() {
            _ani = GetComponentInChildren<Animation>();
            _matBlock = new MaterialPropertyBlock();
            // Seeding the block from the renderer keeps any overrides already present when
            // setBright writes "_Bright" later.
            _render.GetPropertyBlock(_matBlock);

            if (_parEnd != null) {
                _parEnd.gameObject.to(false);
            }
        }

        void OnDestroy() {
            // Kills every DOTween tween whose target is this transform, so none keep running on a
            // destroyed object.
            if (transform != null) {
                transform.DOKill();
            }
        }

        public void dead() {
            _ani.Play("4");
            if (_par != null) {
                _par.Stop(true);
            }
            if (_parEnd != null) {
                _parEnd.gameObject.to(true);
            }
            Vals.Inst._snd._snd_blow_candle.loaded.play(-1f, 1f);
        }

        public void playAni(string aniName) {
            _ani.Play(aniName);
        }

        public void setBright(float val) {
            _matBlock.SetFloat("_Bright", val);
            _render.SetPropertyBlock(_matBlock);
        }

        public void setParShow(bool isShow) {
            // Unlike dead(), this does not check _par for null.
            _par.gameObject.SetActive(isShow);
        }
    }
}
