/*
 * Drives an options popup with several jobs. It toggles background music and sound effects in the
 * shared OptionManager and redraws their icons. It saves a language choice and posts a
 * language-change notice. It also cross-fades the main panel with a language or tutorial
 * sub-panel. curState gates closing: it leaves Normal when a sub-panel transition starts and
 * returns to Normal only when the back transition's fade-in ends, so Close does nothing in
 * between. Exit fades the panel out and, from the press-to-start or in-game flow, picks the next
 * flow by infinity mode and loads the main scene.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Popup_Option Popup class
/// </summary>
public class Popup_Option : ScalingPopupBase
{
	#region [Fields]
	
	[Header("Option Popup")][SerializeField] private UISprite    bgm;
	                        [SerializeField] private UISprite    sfx;
	                        [SerializeField] private UILabel     langueage;

	/// <summary>
	/// Sub-panel shown by the tutorial click; hidden in Start and again when its back button's
	/// fade-out completes.
	/// </summary>
	[SerializeField] private UIPanel tutorialPanel;
	
	[Header("Language")][SerializeField] private UI_LanguageSelect languageSelect;
	                    /// <summary>
	                    /// Hidden in Start; the language click activates it, and its back button
	                    /// hides it again once its fade-out ends.
	                    /// </summary>
	                    [SerializeField] private UIPanel           languagePanel;

	#endregion

	/// <summary>
	/// UIPanel taken from the base class's popupObject in Start; every cross-fade below tweens its
	/// alpha, so the click handlers need Start to have run first.
	/// </summary>
	private UIPanel popupPanel;
	
	private enum eOptionState
	{
		Normal,
		Tutorial,
		Language,
	}

	/// <summary>
	/// Starts as Normal, the enum default; only Normal lets OnClick_Close move the popup out.
	/// </summary>
	private eOptionState curState;

	#region [Unity]
	
	void Start ()
	{
		SetSprites();
		
		popupPanel = popupObject.GetComponent<UIPanel>();
		
		// Both sub-panels begin hidden, so only the main panel shows until a cross-fade activates
		// one.
		languagePanel.gameObject.SetActive(false);
		tutorialPanel.gameObject.SetActive(false);
	}

	protected override void AppearEnd ()
	{
		base.AppearEnd ();
	}
	
	protected override void MoveOutEnd ()
	{
		base.MoveOutEnd ();
		// Once the move-out has finished, every paused DOTween tween is played again, not just
		// ones made by this popup.
		DOTween.PlayAll();
	}
	
	#endregion
	
	/// <summary>
	/// Called from Start and after each toggle, so the icons follow OptionManager's current flags.
	/// </summary>
	private void SetSprites()
	{
		if(OptionManager.sharedManager.bgm) bgm.spriteName = "icon_bgm_off";
		else                                bgm.spriteName = "icon_bgm_on";
		
		if(OptionManager.sharedManager.sfx) sfx.spriteName = "icon_sfx_on";
		else                                sfx.spriteName = "icon_sfx_off";
	}
	
	public void OnClick_BGM()
	{
		// The flag is flipped first, so the log below records the new value: turning it on logs
		// BGM_On.
		OptionManager.sharedManager.bgm = !OptionManager.sharedManager.bgm;

		if(OptionManager.sharedManager.bgm)
		{
			FBLog.BGM_On();
		}
		else
		{
			FBLog.BGM_Off();
		}

		SetSprites();
	}
	
	public void OnClick_SFX()
	{
		// Unlike the music toggle, no log call is made here; only the icons are redrawn.
		OptionManager.sharedManager.sfx = !OptionManager.sharedManager.sfx;
		
		SetSprites();
	}

	public void SetLanguage()
	{
		// When no popup list is current, nothing is saved and no notice is posted.
		if(UIPopupList.current != null)
    	{
			OptionManager.sharedManager.language = UIPopupList.current.value;

			langueage.SetCurrentSelection();

    		// The language is saved even when no NotificationCenter exists in the scene; only the
    		// notice is skipped.
    		if(SceneSingleton<NotificationCenter>.Instance!=null)
    		{
    			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Language_Change);
    		}
    	}
	}

	public void OnClick_Close()
	{
		// Ignored while a sub-panel is open or a back transition is still fading in.
		if(curState == eOptionState.Normal)
			MoveOut ();
	}

	public void OnClick_Restart()
	{
		Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Game, true);
	}

	// ------------------------------------------------------------------
	// Click Language
	// ------------------------------------------------------------------
	private void OnClick_Language()
	{
		curState = eOptionState.Language;

		// The main panel fades out over 0.55s, then the language panel fades in over 0.55s from
		// alpha 0, so the swap takes 1.1s. languageSelect.Set runs after activation and before the
		// fade-in.
		DOTween.To(()=>popupPanel.alpha, x=> popupPanel.alpha = x, 0f, 0.55f)
			.OnComplete(()=> {
				languagePanel.alpha = 0;
				languagePanel.gameObject.SetActive(true);
				languageSelect.Set();

				DOTween.To(()=>languagePanel.alpha, x=> languagePanel.alpha = x, 1f, 0.55f);
			}
		);
	}

	// ------------------------------------------------------------------
	// Click Tutorial
	// ------------------------------------------------------------------
	private void OnClick_Tutorial()
	{
		curState = eOptionState.Tutorial;

		DOTween.To(()=>popupPanel.alpha, x=> popupPanel.alpha = x, 0f, 0.55f)
			.OnComplete(()=> {
				tutorialPanel.alpha = 0;
				tutorialPanel.gameObject.SetActive(true);

				DOTween.To(()=>tutorialPanel.alpha, x=> tutorialPanel.alpha = x, 1f, 0.55f);
			}
		);
	}
	
	private void OnClick_LanguageBackButton()
	{
		DOTween.To(() => languagePanel.alpha, x => languagePanel.alpha = x, 0f, 0.55f)
			.OnComplete(()=> {
				languagePanel.gameObject.SetActive(false);

				// The language is written only when leaving the panel, after its fade-out, from
				// the selector's current choice.
				OptionManager.sharedManager.language = languageSelect.curLanguage.Language;

				// Alpha is zeroed before reactivating, so the panel cannot appear at full opacity
				// before its fade-in.
				popupPanel.alpha = 0;
				popupPanel.gameObject.SetActive(true);

				// curState returns to Normal only when this fade-in ends, so Close stays blocked
				// for the whole 1.1s back transition.
				DOTween.To(()=> popupPanel.alpha, x=> popupPanel.alpha = x, 1f, 0.55f)
					.OnComplete(()=> curState = eOptionState.Normal);
			}
		);
	}
	
	private void OnClick_TutorialBackButton()
	{
		DOTween.To(() => tutorialPanel.alpha, x => tutorialPanel.alpha = x, 0f, 0.55f)
			.OnComplete(()=> {
				tutorialPanel.gameObject.SetActive(false);

				popupPanel.alpha = 0;
				popupPanel.gameObject.SetActive(true);

				DOTween.To(()=> popupPanel.alpha, x=> popupPanel.alpha = x, 1f, 0.55f)
					.OnComplete(()=> curState = eOptionState.Normal);
			}
		);
	}

	private void OnClick_Exit()
	{
		curState = eOptionState.Tutorial;

		// After the 0.55s fade-out, the flow and scene change only from PressToStart or InGame.
		// Both branches choose StageSelect outside infinity mode and ModeSelect inside it, then
		// load Main.
		DOTween.To(()=>popupPanel.alpha, x=> popupPanel.alpha = x, 0f, 0.55f)
			.OnComplete(()=> {
				if(Singleton<FlowManager>.Instance.Current_Flow == eFlow.PressToStart)
				{
					if(Singleton<FlowManager>.Instance.isInfinity == false)
					{
						Singleton<FlowManager>.Instance.Current_Flow = eFlow.StageSelect;
					}
					else
					{
						Singleton<FlowManager>.Instance.Current_Flow = eFlow.ModeSelect;
					}
					Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Main, true);
				}
				else if(Singleton<FlowManager>.Instance.Current_Flow == eFlow.InGame)
				{
					if(Singleton<FlowManager>.Instance.isInfinity == false)
					{
						Singleton<FlowManager>.Instance.Current_Flow = eFlow.StageSelect;
					}
					else
					{
						Singleton<FlowManager>.Instance.Current_Flow = eFlow.ModeSelect;
					}
					Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Main, true);
				}
			}
		);
	}
}
