// Stand-in for the LeanTween add-on: moveY, moveLocal and scale move a value from where it is to
// the target over the time (scaled), eased, ending exactly on the target.
using System;
using UnityEngine;

public enum LeanTweenType
{
	linear, easeInOutSine, easeInOutQuad
}

public class LTDescr
{
	internal Tweens.Tween tween;

	public LTDescr setEase(LeanTweenType type)
	{
		if(type == LeanTweenType.easeInOutSine)
		{
			tween.ease = t => (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
		}
		else if(type == LeanTweenType.easeInOutQuad)
		{
			tween.ease = t => t < 0.5f ? 2 * t * t : 1 - (-2 * t + 2) * (-2 * t + 2) / 2;
		}
		else
		{
			tween.ease = t => t;
		}
		return this;
	}
}

public static class LeanTween
{
	static LTDescr Start(GameObject go, float time, Action<float> apply)
	{
		LTDescr descr = new LTDescr();
		descr.tween = Tweens.Add(go, null, true, time, apply);
		return descr;
	}

	public static LTDescr moveY(GameObject go, float to, float time)
	{
		float from = go.transform.position.y;
		return Start(go, time, e => { Vector3 p = go.transform.position; p.y = from + (to - from) * e; go.transform.position = p; });
	}

	public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
	{
		Vector3 from = go.transform.localPosition;
		return Start(go, time, e => go.transform.localPosition = from + (to - from) * e);
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time)
	{
		Vector3 from = go.transform.localScale;
		return Start(go, time, e => go.transform.localScale = from + (to - from) * e);
	}
}
