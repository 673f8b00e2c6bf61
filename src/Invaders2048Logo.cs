/*
 * Shows a language-specific logo sprite and fades it with the app's screen flow.
 * NotificationCenter flow events drive alpha tweens: fade in when ModeSelect or PressToStart
 * finishes, fade out when StageSelect or InGame starts. Awake registers the handlers and OnDestroy
 * removes them; Start sets the first sprite and marks the component started for OnEnable.
 */
using UnityEngine;
using DG.Tweening;

public class Invaders2048Logo : MonoBehaviour
{
    private UISprite sprite;
    private bool mStarted = false;

    private UISprite SelfSprite
    {
        get
        {
            if (sprite == null)
            {
                sprite = GetComponent<UISprite>();
            }
            return sprite;
        }
    }

    private void Awake()
    {
        NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
        if (notificationCenter != null)
        {
            notificationCenter.AddObserver(On_SetFlow_Done, "SetFlow_Done");
            notificationCenter.AddObserver(On_SetFlow_Start, "SetFlow_Start");
        }

        // A scene entered already in StageSelect, as after the result popup's Back button sets
        // that flow before loading Main, starts the logo fully transparent.
        if (Singleton<FlowManager>.Instance.Current_Flow == eFlow.StageSelect)
            SelfSprite.alpha = 0f;
    }

    private void OnDestroy()
    {
        NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
        if (notificationCenter != null)
        {
            notificationCenter.RemoveObserver(On_SetFlow_Done);
            notificationCenter.RemoveObserver(On_SetFlow_Start);
        }
    }

    private void OnEnable()
    {
        // Skipped before Start so the first localization happens once, in Start; afterwards
        // re-enabling picks up any language change made while disabled.
        if (mStarted) OnLocalize();
    }

    private void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    private void OnLocalize()
    {
        string language = Localization.language;
        // Every language name containing Chinese shares the single Chinese sprite; unlisted
        // languages fall back to English.
        if (language.Contains("Chinese")) language = "Chinese";

        switch(language)
        {
            case "Korean": SelfSprite.spriteName = "Korean"; break;
            case "English": SelfSprite.spriteName = "English"; break;
            case "Japanese": SelfSprite.spriteName = "Japanese"; break;
            case "Chinese": SelfSprite.spriteName = "Chinese"; break;
            case "Russian": SelfSprite.spriteName = "Russian"; break;
            default:
                SelfSprite.spriteName = "English";
                break;
        }

        // Resizes the widget to the chosen sprite's native size after each swap.
        SelfSprite.MakePixelPerfect();
    }

    private void On_OnClick_TutorialModeButton(Notification notification)
    {
        // Fades the whole object to alpha 0 over 0.55 seconds.
        TweenAlpha.Begin(gameObject, 0.55f, 0f, 0f);
    }

    private void On_OnClick_StageModeButton(Notification notification)
    {
        TweenAlpha.Begin(gameObject, 0.55f, 0f, 0f);
    }

    private void On_SetFlow_Done(Notification notification)
    {
        // datas[0] holds the flow as an eFlow; flows not listed do nothing.
        switch ((eFlow)notification.datas[0])
        {
            case eFlow.ModeSelect:
                // Fades from the current alpha to 1 over 0.55 seconds; the shared id groups all
                // flow fades for DOTween's id-based calls.
                DOTween.To(() => SelfSprite.alpha, a => SelfSprite.alpha = a, 1f, 0.55f).SetId("FlowTween");
                break;
            
            case eFlow.StageSelect:
                break;

            case eFlow.PressToStart:
                DOTween.To(() => SelfSprite.alpha, a => SelfSprite.alpha = a, 1f, 0.55f).SetId("FlowTween");
                break;
            
            case eFlow.InGame:
                break;
        }
    }

    private void On_SetFlow_Start(Notification notification)
    {
        switch ((eFlow)notification.datas[0])
        {
            case eFlow.ModeSelect:
                break;
            
            case eFlow.StageSelect:
                // Fades to 0 in the same 0.55 seconds the fade-ins use.
                DOTween.To(() => SelfSprite.alpha, a => SelfSprite.alpha = a, 0f, 0.55f).SetId("FlowTween");
                break;

            case eFlow.PressToStart:
                break;
            
            case eFlow.InGame:
                DOTween.To(() => SelfSprite.alpha, a => SelfSprite.alpha = a, 0f, 0.55f).SetId("FlowTween");
                break;
        }
    }
}
