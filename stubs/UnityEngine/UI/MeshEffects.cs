// Stand-in for the Unity engine (not Unity's code): UIVertex, VertexHelper and the mesh effects BaseMeshEffect, Shadow, Outline.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;

        public static UIVertex simpleVert = new UIVertex
        {
            position = new Vector3(0, 0, 0),
            color = new Color32(255, 255, 255, 255),
        };
    }
}

namespace UnityEngine.UI
{
    // A mesh under construction: vertices plus a triangle index list.
    public class VertexHelper
    {
        readonly List<UIVertex> _verts = new List<UIVertex>();
        readonly List<int> _indices = new List<int>();

        public int currentVertCount => _verts.Count;

        public void Clear() { _verts.Clear(); _indices.Clear(); }

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = _verts[i];

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
        {
            var v = UIVertex.simpleVert;
            v.position = position; v.color = color;
            _verts.Add(v);
        }

        public void AddTriangle(int i0, int i1, int i2) { _indices.Add(i0); _indices.Add(i1); _indices.Add(i2); }

        // One vertex per triangle corner, in index order.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in _indices) stream.Add(_verts[i]);
        }

        // Each three vertices of the stream become one triangle.
        public void AddUIVertexTriangleStream(List<UIVertex> stream)
        {
            int first = _verts.Count;
            _verts.AddRange(stream);
            for (int i = 0; i + 2 < stream.Count; i += 3) AddTriangle(first + i, first + i + 1, first + i + 2);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;

        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
        public Vector2 effectDistance => m_EffectDistance;
        public bool useGraphicAlpha { get => m_UseGraphicAlpha; set => m_UseGraphicAlpha = value; }

        // Duplicates verts[start, end): the copies, unchanged, go to the end of the list, and the
        // vertices in [start, end) become the shadow (moved by x, y, in the given colour; its alpha
        // scaled by the vertex's own when useGraphicAlpha).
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

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            ApplyShadowZeroAlloc(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }

    public class Outline : Shadow
    {
        // Four shadows, one at each diagonal of effectDistance, the original drawn on top.
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            float x = effectDistance.x, y = effectDistance.y;
            float[] offsets = { x, y, x, -y, -x, y, -x, -y };
            int start = 0;
            for (int k = 0; k < offsets.Length; k += 2)
            {
                int end = verts.Count;
                ApplyShadowZeroAlloc(verts, effectColor, start, end, offsets[k], offsets[k + 1]);
                start = end;
            }
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
