/*
 * Places the camera half a window height below the top background anchor and blurs the scene while
 * popups are open or stage select runs. Popup and flow notifications switch a BlurOptimized
 * component on or off with 0.3-second tweens of its blur size.
 */
using UnityEngine;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;

public class GameCamera : BaseObject
{
	[SerializeField]
	private Transform topBgPosition;

	private void Awake()
	{
		var notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notiCenter != null)
		{
			notiCenter.AddObserver(On_Popup_Open, Message.Popup_Open);
			notiCenter.AddObserver(On_Popup_Close, Message.Popup_Close);
			notiCenter.AddObserver(On_SetFlow_Start, "SetFlow_Start");
		}
	}

	private void OnDestroy()
	{
		var notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notiCenter != null)
		{
			notiCenter.RemoveObserver(On_Popup_Open);
			notiCenter.RemoveObserver(On_Popup_Close);
			notiCenter.RemoveObserver(On_SetFlow_Start);
		}
	}

	private void Start()
	{
		// The point is worked out in topBgPosition's local space, so the anchor's scale and
		// rotation apply.
		SelfTransform.position = topBgPosition.TransformPoint(new Vector3(0f, -(Utility.WindowSize.y * 0.5f), 0f));
	}

	private void BlurOn()
	{
		var blur = SelfComponent<BlurOptimized>();
		// A fade-out still running would disable the blur when it ends, under the popup now open.
		DOTween.Kill("BlurOff");
		blur.enabled = true;

		DOTween.To(() => blur.blurSize, size => blur.blurSize = size, 7f, 0.3f).SetId("BlurOn");
	}

	private void BlurOff()
	{
		var blur = SelfComponent<BlurOptimized>();

		DOTween.To(() => blur.blurSize, size => blur.blurSize = size, 0f, 0.3f).SetId("BlurOff").OnComplete(() =>
		{
			blur.enabled = false;
		});
	}

	private void On_Popup_Open(Notification notification)
	{
		BlurOn();
	}

	private void On_Popup_Close(Notification notification)
	{
		// Closing one of several stacked popups keeps the blur; only the last close removes it.
		if (SceneSingleton<PopupManager>.Instance.GetActivePopupCount() <= 0)
		{
			BlurOff();
		}
	}

	private void On_SetFlow_Start(Notification notification)
	{
		// The first datas entry must hold an eFlow; entering stage select blurs, and every other
		// flow clears the blur.
		var flow = (eFlow)notification.datas[0];
	
		if (flow == eFlow.StageSelect)
		{
			BlurOn();
		}
		else
		{
			BlurOff();
		}
	}
}
