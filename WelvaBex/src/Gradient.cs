/*
 * Tints a UI graphic with a vertical gradient. Each vertex is coloured between the bottom and top
 * colours according to its height within the mesh's vertical extent.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    public Color32 top = Color.white;
    public Color32 bottom = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0) return;

        List<UIVertex> vList = new List<UIVertex>();
        vh.GetUIVertexStream(vList);

        int count = vList.Count;
        if (count == 0)
            return;

        // Both bounds start at the first vertex, and the scan widens them. The else branch is
        // enough because topY never falls below bottomY.
        float bottomY = vList[0].position.y;
        float topY = vList[0].position.y;

        for (int i = 1; i < count; i++)
        {
            float y = vList[i].position.y;
            if (y > topY) topY = y;
            else if (y < bottomY) bottomY = y;
        }

        float uiHeight = topY - bottomY;

        UIVertex vertex = new UIVertex();
        // The extent is measured on the triangle stream, but colours are written to the shared
        // vertices by index, so each vertex is set once. A vertex halfway up gets a 0.5 blend.
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref vertex, i);
            // Maps the bottom edge to the bottom color and the top edge to the top color. A
            // zero-height mesh takes the bottom color.
            vertex.color = Color32.Lerp(bottom, top, uiHeight == 0 ? 0 : (vertex.position.y - bottomY) / uiHeight);
            vh.SetUIVertex(vertex, i);
        }
    }
}
