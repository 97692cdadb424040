/*
 * Implements IDrawer with immediate-mode GL drawing in red; LineDrawer emits one line segment
 * between two settable points.
 */
using UnityEngine;

/// <summary>
/// 画圆圈
/// </summary>
public class CircleDrawer : IDrawer
{
    public void OnDraw()
    {
        GL.Begin(GL.LINES);
        GL.Color(Color.red);

        GL.PushMatrix();
        GL.PopMatrix();
        GL.End();
    }
}

/// <summary>
/// 画直线
/// </summary>
public class LineDrawer : IDrawer
{
    /// <summary>
    /// The defaults give a unit-length segment from the origin straight up along Y.
    /// </summary>
    private Vector3 mStartPos = Vector3.zero;
    private Vector3 mEndPos = Vector3.up;

    public void OnDraw()
    {
        // GL.LINES pairs vertices, so the two vertices below form exactly one segment.
        GL.Begin(GL.LINES);
        GL.Color(Color.red);

        GL.PushMatrix();
        //顶点
        GL.Vertex(mStartPos);

        GL.Vertex(mEndPos);
        GL.PopMatrix();
        GL.End();
    }

    public Vector3 StartPos
    {
        get
        {
            return mStartPos;
        }
        set
        {
            mStartPos = value;
        }
    }

    public Vector3 EndPos
    {
        get
        {
            return mEndPos;
        }
        set
        {
            mEndPos = value;
        }
    }
}
