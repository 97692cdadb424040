/*
 * A transition without fade timing. Start runs the base DoTransition itself. Process ends every
 * phase at once and starts DoProgress when called in Hold. DoProgress pauses activation and counts
 * a progress value up to 60 percent of load progress. It then runs an empty LoadTables, counts to
 * 100 and lets the scene activate.
 */
using System.Collections;
using UnityEngine;
using LuaInterface;

/// <summary>
/// 无转场过渡动画
/// </summary>
public class SceneTransitionNoFade : SceneTransition
{
    GameObject m_kProgressBar;
    private bool m_bResLoadFinished;
    private ResourceManager mResMgr;

    private int mToProgress;
    private int mDisplayProgress;

    private int m_iStepVal1 = 60;
    private int m_iStepVal2 = 90;

    void Start()
    {
        Transform progress = transform.Find("background/ProgressBar");
        if (null != progress)
            m_kProgressBar = progress.gameObject;
        StartCoroutine(DoTransition());
        mResMgr = AppFacade.Instance.GetManager<ResourceManager>();
    }

    protected IEnumerator DoProgress()
    {
        while (null == m_kProgressBar || null == m_kAsync)
            yield return null;

        m_kAsync.allowSceneActivation = false;
        while (m_kAsync.progress < 0.9f)
        {
            // Load progress is scaled by 60: at 0.5 the target is 30, and the 0.9 limit caps it at
            // 54.
            mToProgress = (int)(m_kAsync.progress * m_iStepVal1);
            while (mDisplayProgress < mToProgress)
            {
                mDisplayProgress += 1;
                yield return null;
            }
            yield return null;
        }

        IEnumerator e = LoadTables();
        while (e.MoveNext())
        {
            yield return e.Current;
        }

        mToProgress = 100;
        while (mDisplayProgress < mToProgress)
        {
            mDisplayProgress += 1;
            yield return null;
        }
        m_kAsync.allowSceneActivation = true;
    }

    protected IEnumerator LoadTables()
    {
        yield return null;
    }

    protected override bool Process(float elapsedTime)
    {
        if (m_kState == TransitionState.Hold)
        {
            // There is no started flag here; the Hold loop calls Process only once because Process
            // returns false.
            StartCoroutine(DoProgress());
            return false;
        }

        return false;
    }
}
