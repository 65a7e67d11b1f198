/*
 * Adds horizontal spacing between the glyphs of a UI Text by shifting each glyph quad right in
 * proportion to its index, so glyph n moves n times _textSpacing.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
    public float _textSpacing = 1f;
	

	public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0) return;

        List<UIVertex> vList = new List<UIVertex>();
        vh.GetUIVertexStream(vList);

        int count = vh.currentIndexCount;
         // The stream holds six vertices per glyph, while the mesh holds four. Stream slots 0, 1,
         // 2 and 4 map to mesh vertices 0 to 3 of glyph i/6. Starting at 6 leaves the first glyph
         // in place. For example, i = 10 is glyph 1, slot 4, mesh vertex 1*4+3 = 7.
         for (int i = 6; i < count; i++)
        {

            UIVertex vertex = vList[i];
            vertex.position += new Vector3(_textSpacing * (i / 6), 0, 0);
            vList[i] = vertex;
            if (i % 6 <= 2)
            {
                vh.SetUIVertex(vertex, (i / 6) * 4 + (i % 6));
            }
            if (i % 6 == 4)
            {
                vh.SetUIVertex(vertex, (i / 6) * 4 + (i % 6) - 1);
            }

        }
    }

}
