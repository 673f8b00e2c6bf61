using DG.Tweening;
using UnityEngine;

/// <summary>
/// Reticle shown on an enemy that the held blocks will hit. It closes in on the target when played
/// and stays until the press is released or the attack fires, then returns to the pool.
/// </summary>
public class MissileAimingEffect : MonoBehaviour
{
	[SerializeField] private float lockOnDuration = 0.2f;
	[SerializeField] private float lockOnStartScale = 2f;

	private bool isPlaying;
	private Tween lockOnTween;

	/// <summary>
	/// Observers stay while the effect waits in the pool (removing one during a dispatch would make
	/// the center skip the next observer); a parked effect ignores the messages.
	/// </summary>
	void Awake()
	{
		NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notiCenter != null)
		{
			notiCenter.AddObserver(On_Input_PressEnd, Message.Input_PressEnd);
			notiCenter.AddObserver(On_AttackButton_OnClick, Message.AttackButton_OnClick);
			notiCenter.AddObserver(On_GameManager_GameReset, Message.GameManager_GameReset);
		}
	}

	void OnDestroy()
	{
		NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notiCenter != null)
		{
			notiCenter.RemoveObserver(On_Input_PressEnd);
			notiCenter.RemoveObserver(On_AttackButton_OnClick);
			notiCenter.RemoveObserver(On_GameManager_GameReset);
		}
	}

	/// <summary>
	/// EffectManager sets position and scale first; the reticle shrinks onto that scale.
	/// </summary>
	public void Play()
	{
		isPlaying = true;

		Vector3 goalScale = transform.localScale;
		transform.localScale = goalScale * lockOnStartScale;

		lockOnTween = transform.DOScale(goalScale, lockOnDuration).SetEase(Ease.OutSine);
	}

	private void End()
	{
		if (!isPlaying)
			return;

		isPlaying = false;

		if (lockOnTween != null)
		{
			lockOnTween.Kill();
			lockOnTween = null;
		}

		GameObjectPool.Destroy(gameObject);
	}

	private void On_Input_PressEnd(Notification notification)
	{
		End();
	}

	private void On_AttackButton_OnClick(Notification notification)
	{
		End();
	}

	private void On_GameManager_GameReset(Notification notification)
	{
		End();
	}
}
