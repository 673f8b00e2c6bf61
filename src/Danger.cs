/*
 * A full-window warning overlay. On plays the warning sound twice, 1.7 s apart, and loops an alpha
 * pulse tagged "Danger": 0.7 s up to 1, a 0.3 s hold, then 0.5 s down to 0, so 1.5 s per loop. Off
 * kills tweens with that id and hands the object to GameObjectPool.Destroy. Off runs on game
 * reset, or when NextMoveIsGameOver arrives while NextTurnIsGameOver reads false.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Danger : MonoBehaviour
{
	[SerializeField]
	private UISprite danger;

	private WaitForSeconds waitForWarningSound;

	void Awake()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if ( center != null )
		{
			center.AddObserver(On_GameManager_NextMoveIsGameOver, Message.GameManager_NextMoveIsGameOver);
			center.AddObserver(On_GameManager_GameReset, Message.GameManager_GameReset);
		}

		// Cached so every On call reuses one wait object.
		waitForWarningSound = new WaitForSeconds(1.7f);

		danger.width = ( int )Utility.WindowSize.x;
		danger.height = ( int )Utility.WindowSize.y;
	}

	private void OnDestroy()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if (center != null)
		{
			center.RemoveObserver(On_GameManager_NextMoveIsGameOver);
			center.RemoveObserver(On_GameManager_GameReset);
		}
	}

	public void On()
	{
		danger.alpha = 0;
		StartCoroutine(WarningSoundCoroutine());

		DOTween.Sequence().Append(DOTween.To(() => danger.alpha, (a) => danger.alpha = a, 1f, 0.7f)).AppendInterval(0.3f).Append(DOTween.To(() => danger.alpha, (a) => danger.alpha = a, 0f, 0.5f)).SetLoops(-1).SetId("Danger");
	}

	public void Off()
	{
		// Kills by id, so any tween tagged "Danger" stops; false leaves them where they are
		// instead of completing them.
		DOTween.Kill("Danger", false);

		GameObjectPool.Destroy(gameObject);
	}

	// ------------------------------------------------------------------------------------------
	// Notification
	// ------------------------------------------------------------------------------------------

	private void On_GameManager_NextMoveIsGameOver( Notification notification )
	{
		if ( !GameManager.Instance.NextTurnIsGameOver )
		{
			Off();
		}
	}

	private void On_GameManager_GameReset(Notification notification)
	{
		Off();
	}

	private IEnumerator WarningSoundCoroutine()
	{
		GameSceneSound.Instance.playSound(EGameSceneSound.Warning);
		yield return waitForWarningSound;
		GameSceneSound.Instance.playSound(EGameSceneSound.Warning);
	}
}
