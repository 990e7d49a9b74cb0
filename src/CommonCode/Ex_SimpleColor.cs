/*
 * Tints the attached renderer by writing _color into its "_TintColor" property through a property
 * block, once per Awake, in edit mode as well as in play mode.
 */
using UnityEngine;

namespace CommonCode
{
    [ExecuteInEditMode, RequireComponent(typeof(Renderer))]
    public class Ex_SimpleColor : MonoBehaviour
    {
        [SerializeField] private Color _color = new Color(1f, 1f, 1f, 1f);
        private MaterialPropertyBlock _block;
        private Renderer _render;

        void Awake()
        {
            _render = GetComponent<Renderer>();

            _block = new MaterialPropertyBlock();
            // Reading the current block first keeps any other overrides already set on this
            // renderer.
            _render.GetPropertyBlock(_block);
            _block.SetColor("_TintColor", _color);
            _render.SetPropertyBlock(_block);
        }

    }
}
