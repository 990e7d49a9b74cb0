// Stand-in for the Unity engine (not Unity's code): UIVertex, VertexHelper and the mesh effects BaseMeshEffect, Shadow, Outline.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    // A mesh under construction: a triangle list, three vertices a triangle.
    public class VertexHelper
    {
        readonly List<UIVertex> _verts = new List<UIVertex>();

        public void Clear() => _verts.Clear();

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(_verts);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> stream) => _verts.AddRange(stream);
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] bool m_UseGraphicAlpha = true;

        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }

        // Duplicates verts[start, end): the copies, unchanged, go to the end of the list, and the
        // vertices in [start, end) become the shadow (moved by x, y, in the given colour; its alpha
        // scaled by the vertex's own when m_UseGraphicAlpha).
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex v = verts[i];
                verts.Add(v);
                v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                Color32 c = color;
                if (m_UseGraphicAlpha) c.a = (byte)(c.a * v.color.a / 255);
                v.color = c;
                verts[i] = v;
            }
        }

        // Rendering isn't rebuilt: the plain shadow leaves the mesh as it is.
        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class Outline : Shadow
    {
    }
}
