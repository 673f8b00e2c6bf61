using UnityEngine;
using DG.Tweening;

/// <summary>
/// Popup whose content (popupObject, or the popup itself when unset) grows from small to full
/// size when created and shrinks back before the popup is destroyed. The content is drawn in its
/// own UIPanel (one is added when it lacks it), whose alpha subclasses fade.
/// </summary>
public class ScalingPopupBase : PopupBase
{
	protected const float SCALE_DURATION = 0.25f;
	protected const float SMALL_SCALE = 0.1f;

	[SerializeField] protected GameObject popupObject;

	private Tweener scaleTween;
	private bool isMovingOut;
	private string closeMessage;

	/// <summary>
	/// Subclasses that declare Awake call base.Awake(), which reaches this and then PopupBase.Awake
	/// (Popup_Open).
	/// </summary>
	protected new void Awake()
	{
		if (popupObject != null && popupObject.GetComponent<UIPanel>() == null)
		{
			popupObject.AddComponent<UIPanel>();
		}
		base.Awake();
		Appear();
	}

	private Transform ScaleTarget
	{
		get { return popupObject != null ? popupObject.transform : transform; }
	}

	private void Appear()
	{
		Transform target = ScaleTarget;
		target.localScale = Vector3.one * SMALL_SCALE;
		scaleTween = target.DOScale(Vector3.one, SCALE_DURATION)
			.SetEase(Ease.OutQuad)
			.OnComplete(() =>
			{
				scaleTween = null;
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
	/// Shrinks from the current scale, then MoveOutEnd destroys the popup. Further calls while
	/// closing are ignored.
	/// </summary>
	public override void MoveOut()
	{
		if (isMovingOut)
			return;
		isMovingOut = true;

		if (scaleTween != null)
		{
			scaleTween.Kill();
			scaleTween = null;
		}

		ScaleTarget.DOScale(Vector3.one * SMALL_SCALE, SCALE_DURATION)
			.SetEase(Ease.InQuad)
			.OnComplete(() =>
			{
				if (this != null)
				{
					MoveOutEnd();
				}
			});
	}

	/// <summary>
	/// Closes as MoveOut and then sends the message through the NotificationCenter.
	/// </summary>
	public void MoveOut(string message)
	{
		if (isMovingOut)
			return;
		closeMessage = message;
		MoveOut();
	}

	protected virtual void MoveOutEnd()
	{
		Destroy(gameObject);

		if (!string.IsNullOrEmpty(closeMessage) && SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.SendNotification(closeMessage);
		}
	}
}
