/*
 * Recolours a UI graphic's mesh with a two-colour vertical gradient each time Unity rebuilds it.
 * ModifyMesh first scans the vertex stream for the lowest and highest y. It then picks the top and
 * bottom colours from the Colors choice and sets their alpha from Fade. Without a Text on the same
 * object, every vertex is blended by its height across the whole element. With a Text, the span is
 * split into equally spaced lines so each line gets its own bottom-to-top gradient.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This effect adds a gradient to the Text's vertices.
/// </summary>
[AddComponentMenu("UI/Effects/Gradient")]
public class UIGradient : BaseMeshEffect
{
    /// <summary>
    /// Colors of the Gradient.
    /// </summary>
    public enum GradientColors
    {
        OrangeYellow,
        BlueWhite,
        CommonRarity,
        RareRarity,
        EpicRarity,
        UltimateRarity
    }

    /// <summary>
    /// Amount passed to ColorFader.Fade to derive each rarity gradient's bottom colour from its top
    /// colour.
    /// </summary>
    private static float LIGHTEN_DIFFERENCE = 0.8f;

    private static Color ORANGEYELLOW_BOTTOM = new Color(0.9254902f, 0.89411765f, 0.0f, 1.0f);
    private static Color ORANGEYELLOW_TOP = new Color(0.95686275f, 0.6509804f, 0.0f, 1.0f);

    private static Color BLUEWHITE_TOP = new Color(0.5803922f, 0.9254902f, 0.9254902f, 1.0f);
    private static Color BLUEWHITE_BOTTOM = new Color(0.8039216f, 0.9254902f, 0.9254902f, 1.0f);

    /// <summary>
    /// Gradient Colors to Use for the Text.
    /// </summary>
    public GradientColors Colors;

    /// <summary>
    /// Select whether or not to fade the Gradient.
    /// </summary>
    /// <remarks>
    /// When set to true, the alpha (opacity) of the gradient will be set to 50.0%.
    /// </remarks>
    public bool Fade;

    /// <summary>
    /// Modify the vertices of the Text visible on the UI.
    /// </summary>
    /// <param name="helper">Helper class that is used to modify vertices in a VertexStream.</param>
    public override void ModifyMesh(VertexHelper helper) 
    {
        // Returning early on an empty mesh also keeps vertexList[0] below from indexing an empty
        // list.
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }

        // The triangle stream is used only to measure the vertical extent; colours are written
        // back through the indexed vertices further down.
        var vertexList = new List<UIVertex>();
        helper.GetUIVertexStream(vertexList);

        // Get min and max Y vertex values.
        float bottomY = vertexList[0].position.y;
        float topY = vertexList[0].position.y;

        for (int i = 1; i < vertexList.Count; i++)
        {
            float y = vertexList[i].position.y;
            // Both bounds start at the first vertex, so any later value can raise at most one of
            // them, which is why else-if is enough.
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        // Fix Multi-line gradient.
        var height = topY - bottomY;
        // These defaults mean one line and no offset for graphics without a Text; only the Text
        // branch replaces them.
        float lineCount = 1;
        float lineHeight = 1;
        float lineSpace = 1;
        float lineOff = 0;
        var text = gameObject.GetComponent<UnityEngine.UI.Text>();
        if (text != null)
        {
            // Font line height per unit of font size, scaled by the Text's spacing. Example:
            // font.lineHeight 23, font.fontSize 20 and lineSpacing 1 give 1.15.
            lineHeight = (float)text.font.lineHeight / text.font.fontSize * text.lineSpacing;
            lineSpace = lineHeight * text.fontSize;
            // With a Text fontSize of 20 the spacing is 23 units, so a 50-unit span gives floor(50
            // / 23) + 1 = 3 lines.
            lineCount = Mathf.Floor(height / lineSpace) + 1;

            // Moves the bottom so the span is a whole number of lines measured down from the top,
            // 69 units in the example.
            bottomY = topY - lineCount * lineSpace;
            // Offset is titles have underline of descender elements
            // like 'g', 'q', 'p', 'y'
            lineOff = lineSpace - text.fontSize;
        }
        UIVertex vertex = new UIVertex();
        Color colorTop, colorBottom;

        // Preset pairs use fixed constants, while rarity choices take the database colour as the
        // top and a faded copy as the bottom.
        switch (Colors)
        {
            case GradientColors.OrangeYellow:
                colorBottom = ORANGEYELLOW_BOTTOM;
                colorTop = ORANGEYELLOW_TOP;
                break;

            case GradientColors.BlueWhite:
                colorBottom = BLUEWHITE_BOTTOM;
                colorTop = BLUEWHITE_TOP;
                break;

            case GradientColors.CommonRarity:
                colorTop = ColorDatabase.COMMON_COLOR;
                colorBottom = ColorFader.Fade(colorTop,LIGHTEN_DIFFERENCE);
                break;

            case GradientColors.RareRarity:
                colorTop = ColorDatabase.RARE_COLOR;
                colorBottom = ColorFader.Fade(colorTop,LIGHTEN_DIFFERENCE);
                break;

            case GradientColors.EpicRarity:
                colorTop = ColorDatabase.EPIC_COLOR;
                colorBottom = ColorFader.Fade(colorTop,LIGHTEN_DIFFERENCE);
                break;

            case GradientColors.UltimateRarity:
                colorTop = ColorDatabase.MYTHIC_COLOR;
                colorBottom = ColorFader.Fade(colorTop,LIGHTEN_DIFFERENCE);
                break;

            default:
                colorBottom = Color.gray;
                colorTop = Color.white;
                break;
        }

        // Alpha is overwritten in both branches, so any alpha coming from the constants or
        // ColorFader is discarded.
        if (Fade)
        {
            colorTop.a = 0.5f;
            colorBottom.a = 0.5f;
        }
        else
        {
            colorTop.a = 1.0f;
            colorBottom.a = 1.0f;
        }

        if (text == null)
        {
            for (int i = 0; i < helper.currentVertCount; i++)
            {
                helper.PopulateUIVertex(ref vertex, i);
                var uiElementHeight = (vertex.position.y - bottomY) / height;
                // Linear blend across the whole element: the lowest vertex gets colorBottom and
                // the highest gets colorTop. Color32.Lerp clamps the fraction to 0..1.
                vertex.color = Color32.Lerp(colorBottom, colorTop, uiElementHeight);
                helper.SetUIVertex(vertex, i);
            }
        }
        else
        {
            //  Per line color modification
            for (int i = 0; i < helper.currentVertCount; i++)
            {
                helper.PopulateUIVertex(ref vertex, i);
                // Position within its own line after skipping the descender offset. In the
                // example, vertices 3 and 26 units above bottomY both give 0 (bottom colour), so
                // each line restarts the gradient.
                var uiElementHeight = ((vertex.position.y - bottomY) - lineOff) % lineSpace / lineSpace;
                vertex.color = Color32.Lerp(colorBottom, colorTop, uiElementHeight);
                helper.SetUIVertex(vertex, i);
            }
        }
    }
}
