using System.Collections;
using UnityEngine;

/// <summary>
/// Intro played after press to start: three sound cues about two seconds in all, then play begins
/// through GameManager.GameStart and the intro object hides itself.
/// </summary>
public class StartProduction : MonoBehaviour
{
	[SerializeField] private float introStepDelay = 0.7f;
	[SerializeField] private float introEndDelay = 0.6f;

	public void Play()
	{
		// A second Play (after an in-place restart) starts the intro over instead of running two.
		StopAllCoroutines();
		gameObject.SetActive(true);
		StartCoroutine(PlayCoroutine());
	}

	private IEnumerator PlayCoroutine()
	{
		PlaySound(EGameSceneSound.Intro_01);
		yield return new WaitForSeconds(introStepDelay);

		PlaySound(EGameSceneSound.Intro_02);
		yield return new WaitForSeconds(introStepDelay);

		PlaySound(EGameSceneSound.Intro_End);
		yield return new WaitForSeconds(introEndDelay);

		// Hiding stops this coroutine only at its next yield, and there is none after it, so play
		// still begins below.
		gameObject.SetActive(false);

		// Play begins only if nothing reset the stage meanwhile (a reset puts the state back to
		// PressToStart).
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		if (gameManager != null && gameManager.CurrentState == eGameState.StartProduction)
		{
			gameManager.GameStart();
		}
	}

	private void PlaySound(EGameSceneSound sound)
	{
		GameSceneSound gameSceneSound = GameSceneSound.Instance;
		if (gameSceneSound != null)
		{
			gameSceneSound.playSound(sound);
		}
	}
}
