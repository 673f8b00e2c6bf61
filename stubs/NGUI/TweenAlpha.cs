// Stand-in for NGUI (not available here): tweens the alpha of the widget or panel on its object (or,
// if it has none, of the first one below it).
using UnityEngine;

public class TweenAlpha : UITweener
{
	[Range(0f, 1f)] public float from = 1f;
	[Range(0f, 1f)] public float to = 1f;

	UIRect mRect;

	UIRect rect
	{
		get
		{
			if (mRect == null)
			{
				mRect = GetComponent<UIRect>();
				if (mRect == null) mRect = GetComponentInChildren<UIRect>();
			}
			return mRect;
		}
	}

	/// <summary>The target's alpha (1 when there is no widget or panel).</summary>
	public float value
	{
		get { UIRect r = rect; return r != null ? r.alpha : 1f; }
		set { UIRect r = rect; if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	/// <summary>Fades go's widget from its current alpha to alpha over duration seconds.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration, delay);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
