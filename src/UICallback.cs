/*
 * Holds a Lua function as a drop callback that other code sets and reads.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UICallback : MonoBehaviour
{
	private LuaInterface.LuaFunction m_DropCb = null;


	public LuaInterface.LuaFunction DropCallback
	{
		set
		{
			m_DropCb = value;
		}

		get
		{
			return m_DropCb;
		}
	}

   
}
