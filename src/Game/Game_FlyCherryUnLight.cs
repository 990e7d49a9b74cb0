/*
 * Sets a "_Bright" float on one renderer through a MaterialPropertyBlock that Awake seeds from the
 * renderer's existing block, so no shared material is changed.
 */
namespace Game {
    using UnityEngine;
    using CommonCode;

    public class Game_FlyCherryUnLight : MonoBehaviour {
        [SerializeField] Renderer _render;
        MaterialPropertyBlock _matBlock;

        void Awake() {
            _matBlock = new MaterialPropertyBlock();
            _render.GetPropertyBlock(_matBlock);
        }

        public void setBright(float val) {
            _matBlock.SetFloat("_Bright", val);
            _render.SetPropertyBlock(_matBlock);
        }
    }
}
