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
}
