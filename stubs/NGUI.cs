// Stand-in for the NGUI add-on: labels, sliders, buttons and button messages as plain holders,
// and the four tweens, each easing its value over the duration in unscaled time.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = new Color(1, 1, 1, 1);
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

// names the handler that a press on its object sends
public class UIButtonMessage : MonoBehaviour
{
	public string functionName;
}

public static class TweenScale
{
	public static void Begin(GameObject go, float duration, Vector3 scale)
	{
		Vector3 from = go.transform.localScale;
		Tweens.Add(go, "scale", false, duration, e => go.transform.localScale = from + (scale - from) * e);
	}
}

public static class TweenPosition
{
	public static void Begin(GameObject go, float duration, Vector3 pos)
	{
		Vector3 from = go.transform.localPosition;
		Tweens.Add(go, "position", false, duration, e => go.transform.localPosition = from + (pos - from) * e);
	}
}

public static class TweenColor
{
	public static void Begin(GameObject go, float duration, Color color)
	{
		UILabel label = go.GetComponent<UILabel>();
		if(label != null)
		{
			Color from = label.color;
			Tweens.Add(go, "color", false, duration, e => label.color = new Color(from.r + (color.r - from.r) * e,
				from.g + (color.g - from.g) * e, from.b + (color.b - from.b) * e, from.a + (color.a - from.a) * e));
		}
	}
}

public static class TweenAlpha
{
	public static void Begin(GameObject go, float duration, float alpha)
	{
		UILabel label = go.GetComponent<UILabel>();
		if(label != null)
		{
			float from = label.color.a;
			Tweens.Add(go, "alpha", false, duration, e => label.color.a = from + (alpha - from) * e);
		}
	}
}
