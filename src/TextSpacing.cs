/*
 * Acts as a UI mesh effect that spreads a Text's characters apart horizontally. ModifyMesh pulls
 * the vertex stream, shifts it through ModifyVertices and rebuilds the mesh. The spacing setter
 * marks vertices dirty so the graphic regenerates. The offset is scaled by font size, and each
 * line is shifted back by its alignment so centered and right-aligned lines keep their anchor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

[AddComponentMenu("UI/Effects/Text Spacing", 14)]
public class TextSpacing : BaseMeshEffect
{
    [SerializeField]
    private float m_spacing;
    protected TextSpacing() { }

    public float spacing
    {
        get { return m_spacing; }
        set { 
            // Skips the mesh rebuild when the value is unchanged.
            if (m_spacing == value)
                return;
            m_spacing = value;
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        List<UIVertex> vertexs = new List<UIVertex>();
        vh.GetUIVertexStream(vertexs);

        ModifyVertices(vertexs);

        // GetUIVertexStream yields six vertices per quad (two triangles), so the mesh is rebuilt
        // as a triangle stream.
        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexs);
    }

    public void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
            return;

        Text text = GetComponent<Text>();

        if (text == null)
        {
            Debug.LogWarning("LetterSpacing: Missing Text component");
            return;
        }

        var multilinesStrings = text.text.Split('\n');

        //输入数值是乘以百分比
        float letterOffset = spacing * text.fontSize / 100;
        // Example: spacing 10 with fontSize 20 gives 2 units added per character step.
        float alignmentFactor = 0;
        int vCount = 0;

        switch (text.alignment)
        {
            case TextAnchor.LowerLeft:
            case TextAnchor.MiddleLeft:
            case TextAnchor.UpperLeft:
                alignmentFactor = 0;
                break;
            case TextAnchor.LowerCenter:
            case TextAnchor.MiddleCenter:
            case TextAnchor.UpperCenter:
                alignmentFactor = 0.5f;
                break;
            case TextAnchor.LowerRight:
            case TextAnchor.MiddleRight:
            case TextAnchor.UpperRight:
                alignmentFactor = 1;
                break;
        }
        for (int i = 0; i < multilinesStrings.Length; i++)
        {

            var actualText = multilinesStrings[i];
            // Example: 5 characters, letterOffset 2, center alignment give 4*2*0.5 = 4, so
            // characters move by -4, -2, 0, 2 and 4 and the line's midpoint stays put.
            float finalOffset = (actualText.Length - 1) * letterOffset * alignmentFactor;
            for (int j = 0; j < actualText.Length; j++)
            {
                // Each character is taken to own six consecutive vertices in the stream.
                int index = vCount * 6;
                int index1 = vCount * 6 + 1;
                int index2 = vCount * 6 + 2;
                int index3 = vCount * 6 + 3;
                int index4 = vCount * 6 + 4;
                int index5 = vCount * 6 + 5;
                // Stops all further shifting once a character's six vertices would run past the
                // end of the stream.
                if (index5 > verts.Count - 1)
                {
                    return;
                }

                UIVertex vt = verts[index];
                UIVertex vt1 = verts[index1];
                UIVertex vt2 = verts[index2];
                UIVertex vt3 = verts[index3];
                UIVertex vt4 = verts[index4];
                UIVertex vt5 = verts[index5];

                Vector3 v = Vector3.right * (letterOffset * j - finalOffset);
                vt.position += v;
                vt1.position += v;
                vt2.position += v;
                vt3.position += v;
                vt4.position += v;
                vt5.position += v;

                verts[index] = vt;
                verts[index1] = vt1;
                verts[index2] = vt2;
                verts[index3] = vt3;
                verts[index4] = vt4;
                verts[index5] = vt5;
                vCount++;
            }
            // Skips one extra character slot after each line, for the '\n' that Split removed from
            // the strings.
            vCount++;
        }
    }
}
