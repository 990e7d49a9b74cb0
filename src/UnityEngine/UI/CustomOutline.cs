/*
 * Draws an outline behind a UI graphic by adding eight copies of its triangles in effectColor,
 * then rebuilds the mesh from the grown list. Four copies are offset diagonally by m_size and four
 * along each axis by 1.5 times m_size.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// 自定义Outline
    /// </summary>
    public class CustomOutline : Shadow
    {
        [Range(0, 15f)]
        public float m_size = 3f;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);


            var neededCapacity = verts.Count * 5;
            if (verts.Capacity < neededCapacity)
            {
                verts.Capacity = neededCapacity;
            }

            // Diagonal offsets use m_size on both axes; the straight offsets of 1.5 times m_size
            // reach slightly past a diagonal's length of about 1.41 times m_size.
            Vector2 effectDistance = new Vector2(m_size, m_size);

            int start = 0;
            int end = verts.Count;
            // Each pass shadows the range from start to end and appends the untouched vertices
            // after it, so the next pass works on the block that still holds the original
            // positions; one quad of 6 vertices grows to 12, then 18, and finally 54.
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, effectDistance.y * 1.5f);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x * 1.5f, 0);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x * 1.5f, 0);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, -effectDistance.y * 1.5f);
            
            // The originals end up last in the list, so they draw over the eight colored copies.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
