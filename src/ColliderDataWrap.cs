/*
 * Exposes ColliderData to Lua as a class with a no-argument constructor, a tostring metamethod and
 * two properties that can be read and written, Collider and Clicked. Each getter and setter takes
 * the instance from stack slot 1, and each setter reads the new value from slot 2. Failures become
 * Lua errors. When slot 1 held no object, the message names the property that was indexed on nil.
 */
using System;
using UnityEngine;
using LuaInterface;

public class ColliderDataWrap
{
	public ColliderDataWrap()
	{
	}
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(ColliderData), typeof(System.Object), null);
		L.RegFunction("New", _CreateColliderData);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("Collider", get_Collider, set_Collider);
		L.RegVar("Clicked", get_Clicked, set_Clicked);
		L.EndClass();
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int _CreateColliderData(IntPtr L)
	{
		try
		{
			int num = LuaDLL.lua_gettop(L);
			if (num == 0)
			{
				ColliderData obj = new ColliderData();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: ColliderData.New");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int get_Collider(IntPtr L)
	{
		// obj is declared outside the try so the catch can tell a nil receiver from other failures
		// and choose the message to report.
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			// A nil receiver gives a null obj2, so the property access below throws and the catch
			// reports the nil-index message; any other object that is not a ColliderData throws at
			// the cast and its own exception message is kept.
			ColliderData obj2 = (ColliderData)obj;
			Collider ret = obj2.Collider;
			ToLua.Push(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index Collider on a nil value" : e.Message);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int get_Clicked(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			ColliderData obj2 = (ColliderData)obj;
			bool ret = obj2.Clicked;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index Clicked on a nil value" : e.Message);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int set_Collider(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			ColliderData obj2 = (ColliderData)obj;
			// CheckUnityObject requires slot 2 to be a Collider before anything is assigned, so a
			// wrong value leaves the field unchanged.
			Collider arg0 = (Collider)ToLua.CheckUnityObject(L, 2, typeof(Collider));
			obj2.Collider = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index Collider on a nil value" : e.Message);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int set_Clicked(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			ColliderData obj2 = (ColliderData)obj;
			// luaL_checkboolean requires a boolean in slot 2 and does not convert other values.
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj2.Clicked = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index Clicked on a nil value" : e.Message);
		}
	}
}
