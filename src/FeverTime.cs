/*
 * Runs the fever-time background and rising particle effect, driven by fever on and off and game
 * reset notifications. Awake pools the sprites under effectParent and deactivates the object. On
 * reactivates it first, since coroutines need an active object, fades the background in and starts
 * spawning effects. Off fades the background out, and Reset kills the tweens and coroutines and
 * hides every effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FeverTime : MonoBehaviour
{
	[SerializeField]
	private UISprite bg;

	[SerializeField]
	private Transform effectParent;
	private List<UISprite> effects = new List<UISprite>();
	private WaitForSeconds waitDisable;

	private void Awake()
	{
		var notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notiCenter != null)
		{
			notiCenter.AddObserver(On_FeverTime_On, Message.FeverTime_On);
			notiCenter.AddObserver(On_FeverTime_Off, Message.FeverTime_Off);
			notiCenter.AddObserver(On_GameManager_GameReset, Message.GameManager_GameReset);
		}

		for (int i = 0; i < effectParent.childCount; i++)
		{
			var effect = effectParent.GetChild(i).GetComponent<UISprite>();
			effect.gameObject.SetActive(false);
			effects.Add(effect);
		}

		waitDisable = new WaitForSeconds(0.2f);

		// Awake has already added the observers, so notifications still arrive while the object is
		// inactive.
		gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		var notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notiCenter != null)
		{
			notiCenter.RemoveObserver(On_FeverTime_On);
			notiCenter.RemoveObserver(On_FeverTime_Off);
			notiCenter.RemoveObserver(On_GameManager_GameReset);
		}
	}

	private void On()
	{
		gameObject.SetActive(true);
		bg.alpha = 0f;
		TweenAlpha.Begin(bg.gameObject, 0.8f, 1f, 0f);

		StartCoroutine(EffectAnimationOn());
	}

	private void Off()
	{
		TweenAlpha.Begin(bg.gameObject, 0.5f, 0f, 0f);
		Reset();
	}

	private void Reset()
	{
		// Matches the "Fever" target set on every rise tween.
		DOTween.Kill("Fever");
		StopAllCoroutines();

		for (int i = 0; i < effects.Count; i++)
		{
			var effect = effects[i];
			effect.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Reuses idle pooled sprites: each starts at a random x within the window width, 100 units
	/// below the bottom edge, at scale 1 to 2.5, and rises linearly to y = window height in 0.5 to
	/// 1.5 seconds. With a 720 by 1280 window, x lies in -360..360 and y starts at -740.
	/// </summary>
	private IEnumerator EffectAnimationOn()
	{
		var window = Utility.WindowSize;

		while (true)
		{
			for (int i = 0; i < effects.Count; i++)
			{
				var effect = effects[i];

				if (!effect.gameObject.activeSelf)
				{
					effect.gameObject.SetActive(true);

					var posX = Random.Range(-(window.x * 0.5f), window.x * 0.5f);
					effect.transform.localPosition = new Vector3(posX, -(window.y * 0.5f) - 100);
					effect.transform.localScale = Vector3.one * Random.Range(1f, 2.5f);
					effect.transform.DOLocalMoveY(window.y, Random.Range(0.5f, 1.5f)).SetEase(Ease.Linear).SetTarget("Fever");

					StartCoroutine(IfTopDisable(effect.gameObject));
				}

				// The random pause runs even for sprites still rising, so spawns stay spaced out.
				yield return new WaitForSeconds(Random.Range(0.05f, 0.3f));
			}

			yield return null;
		}
	}

	/// <summary>
	/// Polls every 0.2 seconds; the rise tween ends exactly at window height, so the check always
	/// succeeds by then.
	/// </summary>
	private IEnumerator IfTopDisable(GameObject go)
	{
		var top = Utility.WindowSize.y;

		while (true)
		{
			if (go.transform.localPosition.y >= top)
			{
				go.SetActive(false);
				yield break;
			}

			yield return waitDisable;
		}
	}

	private void On_FeverTime_On(Notification notification)
	{
		On();
	}

	private void On_FeverTime_Off(Notification notification)
	{
		Off();
	}

	private void On_GameManager_GameReset(Notification notification)
	{
		Reset();
		gameObject.SetActive(false);
	}
}
