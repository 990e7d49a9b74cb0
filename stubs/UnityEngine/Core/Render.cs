// Stand-in for the Unity engine (not Unity's code): camera, renderers, materials, lights and render settings, keeping state only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.Cameras)
                    if (!c._destroyed && c._enabled && c._go.activeInHierarchy && c._go.tag == "MainCamera") return c;
                return null;
            }
        }
        /// <summary>
        /// Always the full screen size. Unity's pixelWidth and pixelHeight are the size of the
        /// camera's viewport rect in pixels, which is smaller when that rect doesn't cover the
        /// screen.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
        [NonSerialized] Material _own;
        [NonSerialized] MaterialPropertyBlock _block;

        // The first access gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (_own == null)
                {
                    _own = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    sharedMaterial = _own;
                }
                return _own;
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(_block);
        public void SetPropertyBlock(MaterialPropertyBlock properties) => (_block ??= new MaterialPropertyBlock()).CopyFrom(properties);
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        internal Dictionary<string, float> _floats = new Dictionary<string, float>();
        internal Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        internal Material() { }
        public Material(Material source)
        {
            _name = source.name + " (Instance)";
            _floats = new Dictionary<string, float>(source._floats);
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name) => _colors.TryGetValue(name, out var v) ? v : default;
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => _values[name] = value;
        public void SetColor(string name, Color value) => _values[name] = value;
        public Color GetColor(string name) => _values.TryGetValue(name, out var v) && v is Color c ? c : default;
        internal void CopyFrom(MaterialPropertyBlock other)
        {
            _values.Clear();
            if (other != null) foreach (var kv in other._values) _values[kv.Key] = kv.Value;
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static float fogStartDistance, fogEndDistance;
        public static Color ambientLight;
        public static float ambientIntensity;
        public static Material skybox;

        static RenderSettings() => Reset();
        internal static void Reset()
        {
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogStartDistance = 0f;
            fogEndDistance = 300f;
            ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
            ambientIntensity = 1f;
            skybox = null;
        }
    }
}
