/*
 * A tap target shown before a stage. Set picks the press-to-start or coming-soon sprite and
 * records whether the stage is a tutorial, and a press-down then acts on that choice. In infinity
 * mode any press starts practice. Otherwise press-to-start logs the game start and begins the
 * stage, while coming-soon only shows a popup. The button hides itself once a game starts and
 * reappears on the game-init notification.
 */
using UnityEngine;

public class PressToStart : MonoBehaviour {
	public enum Type {
		PressToStart,
		ComingSoon
	}
	private Type curType;

    [SerializeField] private UISprite sprite;
	bool isTutorial;

    public void Set(Type type, bool isTutorial = false) {
        this.curType = type;
		this.isTutorial = isTutorial;
		switch (type) {
            case Type.PressToStart:
                sprite.spriteName = "press_to_start";
                break;
            case Type.ComingSoon:
                sprite.spriteName = "coming soon";
                break;
        }
        sprite.MakePixelPerfect();
    }
    
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            // Infinity mode is checked first, so the type chosen by Set is ignored there.
            if (Singleton<FlowManager>.Instance.isInfinity)
            {
                GameSceneSound.Instance.playSound(EGameSceneSound.PressToStart_Start);
                SceneSingleton<GameManager>.Instance.PracticeModeStart();
                gameObject.SetActive(false);
            }
            else if (curType == Type.PressToStart)
            {
                if (isTutorial == false) {
                    FBLog.GameStart(SceneSingleton<GameManager>.Instance.rawStageData.stage);
                } else {
					int tutorialPhase = (int)UserDataManager.Instance.CurTutorial;
                    FBLog.GameStart(tutorialPhase);
                }
                
                GameSceneSound.Instance.playSound(EGameSceneSound.PressToStart_Start);
                SceneSingleton<GameManager>.Instance.StartProduction();
                gameObject.SetActive(false);
            }
            else if (curType == Type.ComingSoon)
            {
                SceneSingleton<MessagePopupManager>.Instance.MessagePopup("message_coming_soon");
            }
            // Runs on every press-down, including coming-soon presses that leave the button
            // visible.
            SceneSingleton<AdsBannerManager>.Instance.Hide();
            SceneSingleton<NotificationCenter>.Instance.SendNotification("PressToStart_OnTouch");
        }
    }

    void On_GameManager_GameInit(Notification notification)
	{
		gameObject.SetActive(true);
	}
}
