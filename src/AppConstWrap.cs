/*
 * Exposes the AppConst type to Lua. Register opens a class table for AppConst and binds a
 * constructor, a tostring metamethod, one numeric constant and six string properties that Lua can
 * only read. Every bound callback follows the Lua C function convention and returns the number of
 * values it pushed. Each callback catches managed exceptions and turns them into Lua errors
 * through toluaL_exception.
 */
using System;
using LuaInterface;

public class AppConstWrap
{
	public AppConstWrap()
	{
	}
	public static void Register(LuaState L)
	{
		// Every Reg call sits between BeginClass and EndClass, so each one is added to the
		// AppConst class table, which has System.Object as its base.
		L.BeginClass(typeof(AppConst), typeof(System.Object), null);
		L.RegFunction("New", _CreateAppConst);
		L.RegFunction("__tostring", ToLua.op_ToString);
		// Lua gets the literal 30 given here; the value is not read from AppConst when a script
		// asks for it.
		L.RegConstant("GameFrameRate", 30);
		// A null setter makes each of these six properties read-only from Lua.
		L.RegVar("AppName", get_AppName, null);
		L.RegVar("FrameworkRoot", get_FrameworkRoot, null);
		L.RegVar("AssetBundleDir", get_AssetBundleDir, null);
		L.RegVar("ResDir", get_ResDir, null);
		L.RegVar("ABPostfix", get_ABPostfix, null);
		L.RegVar("EncryptKey", get_EncryptKey, null);
		L.EndClass();
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int _CreateAppConst(IntPtr L)
	{
		try
		{
			// lua_gettop gives the argument count, and only a call with none constructs:
			// AppConst.New() pushes one object and returns 1, while AppConst.New(5) raises the
			// error below.
			int num = LuaDLL.lua_gettop(L);
			if (num == 0)
			{
				AppConst obj = new AppConst();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: AppConst.New");
			}
		}
		catch (Exception e)
		{
			// Turns the exception into a Lua error instead of letting it unwind through the native
			// Lua frames.
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int get_AppName(IntPtr L)
	{
		try
		{
			// The static value is read each time Lua asks for it, and returning 1 tells Lua that
			// one string was pushed.
			LuaDLL.lua_pushstring(L, AppConst.AppName);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int get_FrameworkRoot(IntPtr L)
	{
		try
		{
			LuaDLL.lua_pushstring(L, AppConst.FrameworkRoot);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int get_AssetBundleDir(IntPtr L)
	{
		try
		{
			LuaDLL.lua_pushstring(L, AppConst.AssetBundleDir);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int get_ResDir(IntPtr L)
	{
		try
		{
			LuaDLL.lua_pushstring(L, AppConst.ResDir);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int get_ABPostfix(IntPtr L)
	{
		try
		{
			LuaDLL.lua_pushstring(L, AppConst.ABPostfix);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int get_EncryptKey(IntPtr L)
	{
		try
		{
			LuaDLL.lua_pushstring(L, AppConst.EncryptKey);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
}
