/*
 * Exposes the static UIHelper API to Lua through the ToLua binding layer. Register opens a Lua
 * class table for UIHelper, binds each Lua-visible name to a static callback (plus a constructor
 * and a string conversion), then closes the table. The BeginClass, RegFunction and EndClass calls
 * must stay in that order. Each callback checks the argument count, reads its arguments from the
 * Lua stack by position, forwards them to the UIHelper static of the same name, and returns how
 * many values it pushed back. A .NET exception thrown by an argument check or by UIHelper is
 * caught and turned into a Lua error, so it does not cross the native boundary.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIHelperWrap
{
	/// <summary>
	/// Builds the Lua-side UIHelper class on the given state. Each name string is the key Lua code
	/// uses, and each is bound to the callback of the same name below. Renaming a string breaks Lua
	/// callers even though the C# still compiles.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		// Opens the class table for UIHelper with object as its base type, so later RegFunction
		// calls attach to this table until EndClass closes it.
		L.BeginClass(typeof(UIHelper), typeof(object), null);
		L.RegFunction("RegisterAdClosedEvent", RegisterAdClosedEvent);
		L.RegFunction("RegisterAdRewardedEvent", RegisterAdRewardedEvent);
		L.RegFunction("SpineComplete", SpineComplete);
		L.RegFunction("ApplicationNotFocusEvent", ApplicationNotFocusEvent);
		L.RegFunction("ApplicationFocusEvent", ApplicationFocusEvent);
		L.RegFunction("ClickButtonEvent", ClickButtonEvent);
		L.RegFunction("FindActiveToggle", FindActiveToggle);
		L.RegFunction("SetToggleEvent", SetToggleEvent);
		L.RegFunction("AddDropdownEvent", AddDropdownEvent);
		L.RegFunction("AddDropdownOption", AddDropdownOption);
		L.RegFunction("RemoveDropdownOption", RemoveDropdownOption);
		L.RegFunction("RegisterDropdownClickEvent", RegisterDropdownClickEvent);
		L.RegFunction("RegisterClickEvent", RegisterClickEvent);
		L.RegFunction("RegisterExitEvent", RegisterExitEvent);
		L.RegFunction("RegisterEnterEvent", RegisterEnterEvent);
		L.RegFunction("RegisterPressedDownEvent", RegisterPressedDownEvent);
		L.RegFunction("RegisterPressedUpEvent", RegisterPressedUpEvent);
		L.RegFunction("RegisterBeginDragEvent", RegisterBeginDragEvent);
		L.RegFunction("RegisterDragEvent", RegisterDragEvent);
		L.RegFunction("RegisterEndDragEvent", RegisterEndDragEvent);
		L.RegFunction("RegisterDropEvent", RegisterDropEvent);
		L.RegFunction("RegisterDropCallback", RegisterDropCallback);
		L.RegFunction("UnRegisterDropCallback", UnRegisterDropCallback);
		L.RegFunction("SetLabelText", SetLabelText);
		L.RegFunction("SetProgressValue", SetProgressValue);
		L.RegFunction("SetImage", SetImage);
		L.RegFunction("SetRawImage", SetRawImage);
		L.RegFunction("SetHUDTarget", SetHUDTarget);
		// Lua code creates instances with UIHelper.New(), which is routed to _CreateUIHelper
		// rather than to a constructor name.
		L.RegFunction("New", _CreateUIHelper);
		// Uses ToLua's shared string conversion, so tostring on a pushed UIHelper goes through the
		// generic object path.
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.EndClass();
	}
	/// <summary>
	/// The attribute lets the static method be handed to native Lua as a function pointer on
	/// ahead-of-time compiled platforms such as IL2CPP. Every callback in this class carries it for
	/// that reason.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int _CreateUIHelper(IntPtr L)
	{
		// Holds the number of values left on the Lua stack for the caller; every branch assigns it
		// before the single return.
		int result;
		try
		{
			// lua_gettop gives the number of arguments Lua passed. Only a call with none builds an
			// object: UIHelper.New() gives 0, pushes a new instance and returns 1, while
			// UIHelper.New(5) gives 1 and takes the error branch.
			int num = LuaInterface.LuaDLL.lua_gettop(L);
			if (num == 0)
			{
				UIHelper o = new UIHelper();
				LuaInterface.ToLua.PushObject(L, o);
				result = 1;
			}
			else
			{
				// Raises a Lua error with this message instead of constructing anything.
				result = LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: UIHelper.New");
			}
		}
		catch (Exception e)
		{
			// Converts any .NET exception from the constructor or the push into a Lua error, so
			// the native caller never sees a managed exception.
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterAdClosedEvent(IntPtr L)
	{
		int result;
		try
		{
			// Requires exactly two arguments; a call with one or three raises a Lua error before
			// UIHelper runs.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// Argument 1 must be a GameObject, or CheckUnityObject raises an error. The cast
			// relies on that check having passed.
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			// The second argument is read without a type check, so any Lua value (function, table
			// or nil) reaches UIHelper as a plain object. What it accepts is decided there.
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterAdClosedEvent(gameObject, obj);
			// Returns 0 because nothing is pushed back to Lua.
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterAdRewardedEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same two-argument pattern as the ad-closed binding: a type-checked GameObject, then
			// an unchecked object.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterAdRewardedEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SpineComplete(IntPtr L)
	{
		int result;
		try
		{
			// Same pattern: GameObject at 1 and an untyped value at 2, with no return values.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.SpineComplete(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ApplicationNotFocusEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same pattern as the other event bindings; only the UIHelper target differs.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.ApplicationNotFocusEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ApplicationFocusEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same pattern: a checked GameObject and an unchecked second value.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.ApplicationFocusEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ClickButtonEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same pattern: a GameObject and an untyped value forwarded to ClickButtonEvent.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.ClickButtonEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int FindActiveToggle(IntPtr L)
	{
		int result;
		try
		{
			// Takes a single argument, which must be a ToggleGroup component rather than a
			// GameObject.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ToggleGroup toggleGroup = (ToggleGroup)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(ToggleGroup));
			string s = UIHelper.FindActiveToggle(toggleGroup);
			// The string from UIHelper is pushed onto the stack, and result is set to 1 so Lua
			// receives it as the call's return value.
			LuaInterface.LuaDLL.lua_pushstring(L, s);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetToggleEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same two-argument event pattern as the bindings above.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.SetToggleEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int AddDropdownEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same pattern: a GameObject and an untyped second value for the dropdown event.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.AddDropdownEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int AddDropdownOption(IntPtr L)
	{
		int result;
		try
		{
			// Requires three arguments. Positions 2 and 3 must both be strings and are passed to
			// UIHelper in that order.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			string text = LuaInterface.ToLua.CheckString(L, 2);
			string text2 = LuaInterface.ToLua.CheckString(L, 3);
			UIHelper.AddDropdownOption(gameObject, text, text2);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RemoveDropdownOption(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			// luaL_checknumber yields a double, and the cast truncates toward zero: 2.7 becomes 2
			// and -0.5 becomes 0. Fractional indices from Lua are silently floored toward zero,
			// not rejected.
			int index = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			UIHelper.RemoveDropdownOption(gameObject, index);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterDropdownClickEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same two-argument pattern as the other event registrations.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterDropdownClickEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterClickEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same pattern: a type-checked GameObject, then an unchecked object.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterClickEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterExitEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same two-argument event pattern as above.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterExitEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterEnterEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same two-argument event pattern as above.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterEnterEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterPressedDownEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same two-argument event pattern as above.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterPressedDownEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterPressedUpEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same two-argument event pattern as above.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterPressedUpEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterBeginDragEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same two-argument event pattern as above.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterBeginDragEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterDragEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same two-argument event pattern as above.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterDragEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterEndDragEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same two-argument event pattern as above.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterEndDragEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterDropEvent(IntPtr L)
	{
		int result;
		try
		{
			// Same two-argument event pattern as above.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterDropEvent(gameObject, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegisterDropCallback(IntPtr L)
	{
		int result;
		try
		{
			// Same pattern, with the GameObject named goitem and an untyped value at position 2.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject goitem = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			object obj = LuaInterface.ToLua.ToVarObject(L, 2);
			UIHelper.RegisterDropCallback(goitem, obj);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int UnRegisterDropCallback(IntPtr L)
	{
		int result;
		try
		{
			// Takes only the GameObject. Passing a second value, even one matching what
			// RegisterDropCallback took, fails the count check.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			GameObject goitem = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			UIHelper.UnRegisterDropCallback(goitem);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetLabelText(IntPtr L)
	{
		int result;
		try
		{
			// Position 2 must be a string; CheckString raises a Lua error for values it cannot
			// accept.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			string str = LuaInterface.ToLua.CheckString(L, 2);
			UIHelper.SetLabelText(gameObject, str);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetProgressValue(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			// The Lua number is checked as a double and narrowed to float before reaching
			// UIHelper, so very precise values lose digits: 0.1 is stored as the nearest float.
			float value = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			UIHelper.SetProgressValue(gameObject, value);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetImage(IntPtr L)
	{
		int result;
		try
		{
			// Three arguments: the GameObject, then the asset name, then the bundle name. Swapping
			// the two strings in Lua is not caught here because both are plain strings.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			GameObject goitem = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			string assetname = LuaInterface.ToLua.CheckString(L, 2);
			string bundlename = LuaInterface.ToLua.CheckString(L, 3);
			UIHelper.SetImage(goitem, assetname, bundlename);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetRawImage(IntPtr L)
	{
		int result;
		try
		{
			// Two arguments only: the GameObject and an asset name, with no bundle name unlike
			// SetImage.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject goitem = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			string assetname = LuaInterface.ToLua.CheckString(L, 2);
			UIHelper.SetRawImage(goitem, assetname);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetHUDTarget(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameObject gameObject = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			// Unlike the event bindings, the second argument is also type-checked, so both
			// positions must be GameObjects.
			GameObject gameObject2 = (GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(GameObject));
			// The first GameObject and the second are passed in stack order.
			UIHelper.SetHUDTarget(gameObject, gameObject2);
			result = 0;
		}
		catch (Exception e)
		{
			// Any failure in either GameObject check or in UIHelper.SetHUDTarget becomes a Lua
			// error here, as in every other callback.
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
}
