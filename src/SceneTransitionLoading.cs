/*
 * A loading-screen transition. Its Process ends the out and hold phases at once and, on the first
 * hold call, starts DoProgress. DoProgress waits for the base class to pause the async load and
 * advances the bar while loading. It then runs LoadTables to pass table text to Lua, fills the bar
 * and releases scene activation, which lets the base DoTransition finish. LoadTables needs
 * mResMgr, which Start sets.
 */
using System.Collections;
using UnityEngine;
using LuaInterface;

/// <summary>
/// 场景加载进度
/// </summary>
public class SceneTransitionLoading : SceneTransition
{
    GameObject m_kProgressBar;
    private ResourceManager mResMgr;

    private bool m_ProgressStarted;
    private int mToProgress;
    private int mDisplayProgress;

    void Start()
    {
        Transform progress = transform.Find("ProgressBar");
        if (null != progress)
            m_kProgressBar = progress.gameObject;
        mResMgr = AppFacade.Instance.GetManager<ResourceManager>();
    }

    protected IEnumerator DoProgress()
    {
        // The wait for allowSceneActivation to turn false matches the base class pausing the load
        // after it yields the operation.
        while (null == m_kProgressBar || null == m_kAsync || m_kAsync.allowSceneActivation)
            yield return null;

        while (m_kAsync.progress < 0.9f)
        {
            mToProgress = (int)m_kAsync.progress;
            while (mDisplayProgress < mToProgress)
            {
                mDisplayProgress += 1;
                UIHelper.SetProgressValue(m_kProgressBar, mDisplayProgress / 100.0f);
                yield return null;
            }
            yield return null;
        }
        // Stepping the inner enumerator by hand passes on each of its yields, so table loading is
        // spread over several frames.
        IEnumerator e = LoadTables();
        while (e.MoveNext())
        {
            yield return e.Current;
        }

        mToProgress = 10;
        while (mDisplayProgress < mToProgress)
        {
            mDisplayProgress += 1;
            // This phase divides by 10, so counting to 10 brings the bar to full.
            UIHelper.SetProgressValue(m_kProgressBar, mDisplayProgress / 10.0f);
            yield return null;
        }
        m_kAsync.allowSceneActivation = true;
    }

    protected IEnumerator LoadTables()
    {
        // The Lua function is called with this transition and must return a table of file names
        // plus a callback; any other result skips table loading.
        if (null == m_onLoadTables || !(m_onLoadTables is LuaFunction))
        {
            yield break;
        }
        LuaFunction kLoadTableFunc = (LuaFunction)m_onLoadTables;
        object[] kObj = kLoadTableFunc.Call(this);
        if (null == kObj || kObj.Length < 2 || !(kObj[0] is LuaTable) || !(kObj[1] is LuaFunction))
        {
            yield break;
        }

        LuaFunction kLoadTblCallback = (LuaFunction)kObj[1];
        object[] kFileList = ((LuaTable)kObj[0]).ToArray();
        if (kFileList.Length > 0)
        {
            int iFileCnt = kFileList.Length;
            for (int iFileIdx = 0; iFileIdx < iFileCnt; ++iFileIdx)
            {
                TextAsset[] kTexts = mResMgr.LoadTables(kFileList[iFileIdx].ToString());
                int iTextCnt = kTexts.Length;
                for (int i = 0; i < iTextCnt; ++i)
                {
                    if (null != kLoadTblCallback)
                    {
                        // Each text asset goes to the callback as its name and content, one asset
                        // per frame.
                        kLoadTblCallback.Call(kTexts[i].name, kTexts[i].text);
                    }
                    mDisplayProgress = mToProgress;
                    yield return null;
                }
            }
        }
        yield return null;
    }

    protected override bool Process(float elapsedTime)
    {
        if (m_kState == TransitionState.Hold)
        {
            // The flag stops a second progress coroutine from starting if Process is called again
            // in Hold.
            if (!m_ProgressStarted)
            {
                StartCoroutine(DoProgress());
                m_ProgressStarted = true;
            }
            return false;
        }

        return false;
    }
}
