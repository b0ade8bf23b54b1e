// Stand-in for the CameraFade add-on: draws nothing; after delay + duration it calls the action.
using System;
using UnityEngine;

public static class CameraFade
{
	public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay)
	{
		StartAlphaFade(color, isFadeIn, duration, delay, null);
	}

	public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay, Action onFadeFinish)
	{
		Tweens.Add(null, null, false, delay + duration, null).done = onFadeFinish;
	}
}
