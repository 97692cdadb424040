using UnityEngine;

//场景跳转 立即raise
public class SceneTransitionImmediate : SceneTransition
{
	/// <summary>
	/// Returning false ends every phase at once, so no frames are spent fading.
	/// </summary>
	protected override bool Process(float elapsedTime)
	{
		return false;
	}

	/// <summary>
	/// No progress to wait for, so activation is allowed again as soon as fading in starts.
	/// </summary>
	protected override void Prepare()
	{
		base.Prepare();
		if (m_kState == TransitionState.In && null != m_kAsync)
			m_kAsync.allowSceneActivation = true;
	}
}
