/*
 * Gives a UI Text a vertical gradient. After the Text builds its mesh, each vertex is recoloured
 * by its height within the mesh's vertical extent. The colour runs from bottomColor at the lowest
 * vertex, through the halfway mix of both colours at the center fraction, to topColor at the
 * highest. A center of 0 or 1 paints the whole text in one colour.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/TextGradient")]
[RequireComponent(typeof(Text))]
public class UICustomTextGradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;
    [Range(0,1)]
    public float center = 0.5f;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }

        // An empty mesh, such as empty text, is left untouched.
        int count = vh.currentVertCount;

        if (count == 0)
        {
            return;
        }

        System.Collections.Generic.List<UIVertex> verts =
            new System.Collections.Generic.List<UIVertex>();

        for (int i = 0; i < count; i++)
        {
            UIVertex uiv = new UIVertex();
            vh.PopulateUIVertex(ref uiv, i);
            verts.Add(uiv);
        }

        float bottomY = verts[0].position.y;
        float topY = verts[0].position.y;

        // The bounds start at vertex 0, so a value above the current top can skip the bottom check
        // without missing a new minimum.
        for (int i = 1; i < count; i++)
        {
            float y = verts[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float uiElementHeight = topY - bottomY;

        for (int i = 0; i < count; i++)
        {
            UIVertex uiv = verts[i];
            // The vertex height is mapped to 0 at the bottom and 1 at the top. Example: with
            // center 0.5, a vertex three quarters up gives 0.75, which becomes Lerp(centerColor,
            // topColor, 0.5).
            uiv.color = CenterColor(this.bottomColor, this.topColor, (uiv.position.y - bottomY) / uiElementHeight);
            vh.SetUIVertex(uiv, i);
        }
    }

    private Color32 CenterColor(Color32 bc,Color32 tc,float time)
    {
        // At the ends the blend would divide by zero, so one colour is returned for every vertex.
        if (center == 0)
        {
            return bc;
        }

        if (center == 1)
        {
            return tc;
        }

        // The middle colour is always the 50% mix of the two fields, whatever center is. Example:
        // with center 0.25, a time of 0.1 gives Lerp(bottom, middle, 0.4).
        Color32 centerColor = Color32.Lerp(bottomColor, topColor, 0.5f);
        Color32 targetColor = tc;

        if (time < center)
        {
            targetColor = Color32.Lerp(bottomColor, centerColor, time / center);
        }
        else
        {
            targetColor = Color32.Lerp(centerColor, topColor,  (time - center) / (1 - center));
        }
        
        return targetColor;
    }
}
