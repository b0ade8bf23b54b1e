// Stand-in for the tween runners of Unity's add-ons (LeanTween, NGUI's tweens, CameraFade): one
// list of timed changes that the frame loop advances, in scaled or unscaled time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Tweens
	{
		internal sealed class Tween
		{
			internal GameObject target;
			internal string kind;
			internal bool scaled;
			internal float duration, elapsed;
			internal Func<float, float> ease = t => t;
			internal Action<float> apply;
			internal Action done;
		}

		static List<Tween> list = new List<Tween>();

		internal static void Clear()
		{
			list.Clear();
		}

		// a tween of a named kind replaces the one of that kind on the same object
		internal static Tween Add(GameObject target, string kind, bool scaled, float duration, Action<float> apply)
		{
			if(kind != null)
			{
				list.RemoveAll(t => t.kind == kind && ReferenceEquals(t.target, target));
			}
			Tween tween = new Tween();
			tween.target = target;
			tween.kind = kind;
			tween.scaled = scaled;
			tween.duration = duration;
			tween.apply = apply;
			list.Add(tween);
			return tween;
		}

		internal static void Advance(float scaleddt, float unscaleddt)
		{
			foreach(Tween tween in list.ToArray())
			{
				if(!list.Contains(tween))
				{
					continue;
				}
				if(!ReferenceEquals(tween.target, null) && tween.target.destroyed)
				{
					list.Remove(tween);
					continue;
				}
				tween.elapsed += tween.scaled ? scaleddt : unscaleddt;
				float t = tween.duration <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.duration);
				if(tween.apply != null)
				{
					tween.apply(tween.ease(t));
				}
				if(t >= 1)
				{
					list.Remove(tween);
					if(tween.done != null)
					{
						tween.done();
					}
				}
			}
		}
	}
}
