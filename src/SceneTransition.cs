/*
 * Base for scene changes. DoTransition runs fade-out, hold and fade-in phases and asks the
 * subclass's Process each frame whether the current phase is still running. The scene loads
 * between hold and fade-in. Lua callbacks, stored as plain objects, run when fade-in starts and
 * after the transition object is destroyed. A subclass may keep an async load paused, and it must
 * set allowSceneActivation back to true before the transition can end.
 */
using System.Collections;
using UnityEngine;
using LuaInterface;

//场景跳转基类
public abstract class SceneTransition : MonoBehaviour
{
	protected enum TransitionState
	{
		In,
		Out,
		Hold
	};

    public object m_onInPrepare;
    public object m_onFinish;
    public object m_onLoadTables;

    public bool LoadAsync = true;
    protected AsyncOperation m_kAsync = null;
    protected string m_strSceneName;
    protected string m_strWndName;

	protected TransitionState m_kState = TransitionState.Out;

    public string SceneName
    {
        get { return m_strSceneName; }
        set { m_strSceneName = value; }
    }

	void Start()
	{

	}

	public void StartTransition()
	{
		StartCoroutine(DoTransition());
	}

	protected virtual IEnumerator DoTransition()
	{
		// Fade Out
		m_kState = TransitionState.Out;
        Prepare();
		float time = 0;
		// Process gets the seconds since fade-out began, and the loop ends once it returns false.
		while (Process(time))
		{
			time += Time.deltaTime;
			yield return null;
		}
        yield return null;

		m_kState = TransitionState.Hold;
        yield return null;
        AppFacade.Instance.SendCommand("RemoveUIAttach", null);
        yield return null;

		// time keeps counting on from the fade-out, so Process sees the total elapsed time here.
		while (Process(time))
		{
			time += Time.deltaTime;
			yield return null;
		}
        yield return null;

        if (LoadAsync)
        {
            AppFacade.Instance.ResMgr.LoadLevelAsync(m_strSceneName, (x) => {
                if (x != null && x.Length >= 1)
                    m_kAsync = x[0] as AsyncOperation;
            });
            // The load callback may arrive later, so this waits until the callback has supplied an
            // AsyncOperation.
            while (null == m_kAsync)
                yield return null;

            // Yielding the operation resumes the coroutine only when the operation reports it is
            // done.
            yield return m_kAsync;
            m_kAsync.allowSceneActivation = false;
        }
        else
        {
            AppFacade.Instance.ResMgr.LoadLevel(m_strSceneName);
        }

		yield return null;

		// Fade In
		m_kState = TransitionState.In;
        Prepare();

		time = 0;
        yield return 0;
        // Waits for the subclass to set allowSceneActivation again; with synchronous loading
        // m_kAsync stays null and this is skipped.
        while (null!=m_kAsync && !m_kAsync.allowSceneActivation)
        {
            yield return null;
        }

        // Destroy takes effect at the end of the frame, so LoadFinished still runs after it.
        Destroy(this.gameObject);
        LoadFinished();
	}

    protected virtual void Prepare()
    {
        if (m_kState == TransitionState.In && null != m_onInPrepare && m_onInPrepare is LuaFunction)
        {
            LuaFunction func = (LuaFunction)m_onInPrepare;
            func.Call();
        }
    }

    protected virtual void LoadFinished()
    {
        if (null != m_onFinish && m_onFinish is LuaFunction)
        {
            LuaFunction func = (LuaFunction)m_onFinish;
            func.Call();
        }
    }


	protected abstract bool Process(float elapsedTime);
}
