using UnityEngine;
using DG.Tweening;

/// <summary>
/// Popup that fades in when created and fades out before it is destroyed. The alpha is that of
/// the popup's UIPanel (or, lacking one, its UIWidget; with neither a UIPanel is added).
/// </summary>
public class AlphaPopupBase : PopupBase
{
	protected const float FADE_DURATION = 0.25f;

	private UIPanel fadePanel;
	private UIWidget fadeWidget;
	private Tweener fadeTween;
	private bool isMovingOut;

	/// <summary>
	/// Subclasses that declare Awake call base.Awake(), which reaches this and then PopupBase.Awake
	/// (Popup_Open).
	/// </summary>
	protected new void Awake()
	{
		base.Awake();
		Appear();
	}

	private float Alpha
	{
		get
		{
			if (fadePanel != null)
				return fadePanel.alpha;
			if (fadeWidget != null)
				return fadeWidget.alpha;
			return 1f;
		}
		set
		{
			// The tween may outlive a popup destroyed mid-fade.
			if (this == null)
				return;
			if (fadePanel != null)
				fadePanel.alpha = value;
			else if (fadeWidget != null)
				fadeWidget.alpha = value;
		}
	}

	private void Appear()
	{
		fadePanel = GetComponent<UIPanel>();
		if (fadePanel == null)
		{
			fadeWidget = GetComponent<UIWidget>();
			if (fadeWidget == null)
			{
				fadePanel = gameObject.AddComponent<UIPanel>();
			}
		}

		Alpha = 0f;
		fadeTween = DOTween.To(() => Alpha, x => Alpha = x, 1f, FADE_DURATION)
			.SetEase(Ease.OutQuad)
			.OnComplete(() =>
			{
				fadeTween = null;
				if (this != null && !isMovingOut)
				{
					AppearEnd();
				}
			});
	}

	protected virtual void AppearEnd()
	{
	}

	/// <summary>
	/// Fades out from the current alpha, then MoveOutEnd destroys the popup. Further calls while
	/// closing are ignored.
	/// </summary>
	public override void MoveOut()
	{
		if (isMovingOut)
			return;
		isMovingOut = true;

		if (fadeTween != null)
		{
			fadeTween.Kill();
			fadeTween = null;
		}

		DOTween.To(() => Alpha, x => Alpha = x, 0f, FADE_DURATION)
			.SetEase(Ease.InQuad)
			.OnComplete(() =>
			{
				if (this != null)
				{
					MoveOutEnd();
				}
			});
	}

	protected virtual void MoveOutEnd()
	{
		Destroy(gameObject);
	}
}
