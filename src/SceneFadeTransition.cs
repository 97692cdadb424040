/*
 * A scene change with a timed fade. Process turns elapsed time into a smoothed 0–1 fade value for
 * the out and in phases. DoProgress, which Start runs alongside the base DoTransition, holds back
 * scene activation until a counted progress value reaches 100.
 */
using System.Collections;
using UnityEngine;
using LuaInterface;

//场景跳转的淡入淡出
public class SceneFadeTransition:SceneTransition
{
    public float FadeInDuration = 1.0f;
    public float FadeOutDuration = 1.0f;
    private float m_progress;

    private GameObject m_kProgressBar;
    private int m_iDisplayProgress;

	// Use this for initialization
	void Start () {
        Transform progress = transform.Find("Background/ProgressBar");
        if (null != progress)
            m_kProgressBar = progress.gameObject;

        StartCoroutine(DoTransition());
        StartCoroutine(DoProgress());
	}
	
	// Update is called once per frame
	void Update () {
	}

    protected IEnumerator DoProgress()
    {
        while (null == m_kProgressBar || null == m_kAsync)
            yield return null;

        int displayProgress = 0;
        int toProgress;
        // Unity stops an async load at 0.9 progress while activation is off, which is why the loop
        // below ends at that value.
        m_kAsync.allowSceneActivation = false;

        while (m_kAsync.progress < 0.9f)
        {
            toProgress = (int)(m_kAsync.progress * 100);
            while (displayProgress < toProgress)
            {
                displayProgress += 1;
                yield return new WaitForEndOfFrame();
            }
            yield return null;
        }
        toProgress = 100;
        // After loading, the count climbs by one per frame from wherever it stopped, up to 100,
        // before activation is released.
        while (displayProgress < toProgress)
        {
            displayProgress += 1;
            yield return new WaitForEndOfFrame();
        }
        m_kAsync.allowSceneActivation = true;
    }

    protected override bool Process(float elapsedTime)
    {
        float duration = FadeOutDuration;
        float elapsed = elapsedTime;

        if (m_kState == TransitionState.In)
        {
            duration = FadeInDuration;
            // Fading in runs time backwards: with FadeInDuration 1 and 0.25 s elapsed, 0.75 goes
            // into SmoothStep and gives 0.84375.
            elapsed = duration - elapsed;
        }
        m_progress = Mathf.SmoothStep(0, 1, Mathf.Clamp(elapsed, 0, duration) / duration);

        // In the Hold phase this still uses FadeOutDuration, and the base class does not reset
        // time after fading out, so the Hold loop ends on its first call.
        return elapsedTime < duration;
    }
}
