/*
 * Listens for the GameManager_PressToStart notice from Awake until OnDestroy and fades its sprite
 * out over 0.55s when the notice arrives. On click, it sets the flow to stage select or mode
 * select, depending on infinity mode, and loads the main scene.
 */
using UnityEngine;
using DG.Tweening;

public class PressToStart_BackButton : MonoBehaviour
{
	private UISprite sprite;

	void Awake()
	{
		NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
		
		if(center != null)
		{
			// Registration is skipped when no NotificationCenter exists; OnDestroy removes the
			// same handler.
			center.AddObserver(On_GameManager_PressToStart, Message.GameManager_PressToStart, null);
		}
		
		sprite = GetComponent<UISprite>();
	}
	
	void OnDestroy()
	{
		NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
		
		if(center != null)
		{
			center.RemoveObserver(On_GameManager_PressToStart);
		}
	}

	private void OnClickButton()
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

	private void On_GameManager_PressToStart(Notification notification)
	{
		DOTween.To(()=>sprite.alpha, x=> sprite.alpha = x, 0f, 0.55f);
	}
}
