/*
 * Drives the puzzle background's hold feedback from NotificationCenter messages, which are
 * registered in Awake and removed in OnDestroy. Starting a press lights the edge glow fully and
 * fills the progress bar to 1 over 0.4 s. Ending the press, a game reset or an attack click kills
 * that fill and drops the bar to 0. A line-over fades the whole panel to transparent over 1.2 s.
 */
using DG.Tweening;
using UnityEngine;

public class PuzzleBG : MonoBehaviour {
	[SerializeField] UISprite edge;
    [SerializeField] UISprite bottomBG;
    [SerializeField] UIProgressBar progressBar;
    [SerializeField] UISprite edgeGlow;

	Tween progressBarTween;
	Tween edgeGlowAlphaTween;

	UIPanel panel;
    UIPanel SelfPanel {
        get {
			if (panel == null) {
				panel = GetComponent<UIPanel>();
			}
			return panel;
        }
    }

    void Awake()
    {
		NotificationCenter n = SceneSingleton<NotificationCenter>.Instance;
		if (n != null)
		{
			n.AddObserver(On_Input_PressStart, Message.Input_PressStart);
			n.AddObserver(On_Input_PressEnd, Message.Input_PressEnd);
			n.AddObserver(On_GameManager_GameReset, Message.GameManager_GameReset);
			n.AddObserver(On_AttackButton_OnClick, Message.AttackButton_OnClick);
            n.AddObserver(On_GameManager_LineOverProduction, Message.GameManager_LineOverProduction);
        }
    }

	void OnDestroy()
	{
		NotificationCenter n = SceneSingleton<NotificationCenter>.Instance;
		if (n != null)
		{
			n.RemoveObserver(On_Input_PressStart);
			n.RemoveObserver(On_Input_PressEnd);
			n.RemoveObserver(On_GameManager_GameReset);
			n.RemoveObserver(On_AttackButton_OnClick);
			n.RemoveObserver(On_GameManager_LineOverProduction);
		}
	}

	void On_Input_PressStart(Notification notification) {
		// Pauses a running glow alpha tween so it can't lower the alpha that is set just below.
		if (edgeGlowAlphaTween != null && edgeGlowAlphaTween.IsPlaying()) {
			edgeGlowAlphaTween.Pause();
		}
		edgeGlow.alpha = 1F;
		progressBarTween = DOTween.To(() => progressBar.value,
			value => progressBar.value = value,
			1F, 0.4F).SetEase(Ease.OutSine);
	}
    void On_Input_PressEnd(Notification notification) {
		// The bar is only zeroed once a fill tween has been created. Killing the tween first keeps
		// it from pushing the value back up.
		if (progressBarTween != null) {
			progressBarTween.Kill();
			progressBar.value = 0;
		}
	}
	void On_GameManager_GameReset(Notification notification) {
		if (progressBarTween != null) {
			progressBarTween.Kill();
			progressBar.value = 0;
		}
	}
	void On_AttackButton_OnClick(Notification notification) {
		if (progressBarTween != null) {
			progressBarTween.Kill();
			progressBar.value = 0;
		}
	}

    void On_GameManager_LineOverProduction(Notification notification) {
        DOTween.To(() => SelfPanel.alpha,
            a => SelfPanel.alpha = a,
            0, 1.2F);
    }
}
