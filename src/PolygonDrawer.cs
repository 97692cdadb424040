/*
 * An IDrawer whose OnDraw opens a red GL line batch and closes it; Screen2DDrawer calls it after
 * its camera renders.
 */
using UnityEngine;
using LuaInterface;

//单个线 封装
public class PolygonDrawer: IDrawer
{

	public PolygonDrawer()
    {

    }
	public virtual void OnDraw()
	{
        GL.Begin(GL.LINES);
        GL.Color(Color.red);
        GL.PushMatrix();
        GL.PopMatrix();
        GL.End();
	}

}
