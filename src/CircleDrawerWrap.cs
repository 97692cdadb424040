/*
 * Binds CircleDrawer for Lua with a no-argument constructor, a tostring metamethod and an OnDraw
 * method that forwards to the C# instance, turning managed exceptions into Lua errors.
 */
using System;
using LuaInterface;

public class CircleDrawerWrap
{
	public CircleDrawerWrap()
	{
	}
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(CircleDrawer), typeof(System.Object), null);
		L.RegFunction("OnDraw", OnDraw);
		L.RegFunction("New", _CreateCircleDrawer);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.EndClass();
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int _CreateCircleDrawer(IntPtr L)
	{
		try
		{
			int num = LuaDLL.lua_gettop(L);
			if (num == 0)
			{
				CircleDrawer obj = new CircleDrawer();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: CircleDrawer.New");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int OnDraw(IntPtr L)
	{
		try
		{
			// The receiver is the only argument expected, so drawer:OnDraw() passes the check and
			// any extra argument fails it; returning 0 means no values are pushed.
			ToLua.CheckArgsCount(L, 1);
			CircleDrawer obj = (CircleDrawer)ToLua.CheckObject(L, 1, typeof(CircleDrawer));
			obj.OnDraw();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
}
