/*
 * Shows a reward-video button whose colour and localized key depend on whether the
 * "ItemRewardVideo" ad is ready. Set runs on enable and on every finished ad request. The first
 * miss requests a load and marks the button as loading. Later misses switch it to the no-ads look.
 * A click either stops the music, shows the ad and hides the button, or, when no load is pending,
 * shows a no-ads popup and calls Set again. While enabled, the button also hides on press-to-start
 * and coming-soon, and loops two offset shadow pulses.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using DG.Tweening;

public class UI_AdsButton : MonoBehaviour {
    [SerializeField] 
    private UISprite bg;

    [SerializeField]
    private UILabel label;

    [SerializeField]
    private UISprite bgShadow;

    [SerializeField]
    private UISprite bgShadow2;

    [SerializeField]
    private UILocalize localize;

    [SerializeField]
    private Color adsBGColor = Color.white;
    
    [SerializeField]
    private Color noAdsBGColor = Color.white;

    private bool adsAvailable;

    private bool isNotYetPlaying = true;

    private WaitForSeconds waitCheck;

    /// <summary>
    /// Counts the Set calls that found no ready ad. Nothing resets it, so only the first miss in
    /// the component's life requests a load.
    /// </summary>
    private int adsCallCount = 0;

    /// <summary>
    /// True while the load requested by Set is pending. While it is true, clicks are ignored
    /// instead of showing the no-ads popup.
    /// </summary>
    private bool bLoding = false;

    void Awake() {
        NotificationCenter notificationCenter = NotificationCenter.Instance;
        if (notificationCenter != null) {
            notificationCenter.AddObserver(On_GameManager_PressToStart, Message.GameManager_PressToStart);
            notificationCenter.AddObserver(On_GameManager_ComingSoon, Message.GameManager_ComingSoon);
            notificationCenter.AddObserver(On_AdsManager_Ads_RequestFinished, Message.AdsManager_Ads_RequestFinished);
        }

        waitCheck = new WaitForSeconds(0.2f);
    }

    void OnDestroy() {
        NotificationCenter notificationCenter = NotificationCenter.Instance;
        if (notificationCenter != null) {
            notificationCenter.RemoveObserver(On_GameManager_PressToStart);
            notificationCenter.RemoveObserver(On_GameManager_ComingSoon);
            notificationCenter.RemoveObserver(On_AdsManager_Ads_RequestFinished);
        }
    }

    void OnEnable() {
        Set();
        StartCoroutine(BGShadowAnimation());
    }

    /// <summary>
    /// Example: on the first call with no ad, adsCallCount becomes 1 and a load starts. When
    /// RequestFinished arrives, Set runs again. It shows watch_video if the ad is ready, otherwise
    /// no_ads, because the count is now 2.
    /// </summary>
    private void Set() {
        if (AdsManager.Instance.IsReady("ItemRewardVideo")) {
            bg.color = adsBGColor;
            localize.key = "watch_video";
            bLoding = false;
        } else {
            adsCallCount++;
            if (adsCallCount > 1) {
                bg.color = noAdsBGColor;
                localize.key = "no_ads";
                bLoding = false;
            } else {
                bLoding = true;
                AdsManager.Instance.LoadAd("ItemRewardVideo");
            }
        }
	}

    /// <summary>
    /// Expects at least three comma-separated parts, name,duration,startAlpha. For example,
    /// "Glow,0.5,1" sets child Glow to alpha 1 and fades it to 0 over 0.5 s. The invariant culture
    /// makes the dot the decimal separator.
    /// </summary>
    public void SetSpriteAlpha(string param) {
        string[] args = param.Split( new char[] { ',' } );

        UISprite sprite = Utility.FindInChild(args[0], transform).GetComponent<UISprite>();
        float duration = float.Parse(args[1], CultureInfo.InvariantCulture);
        sprite.alpha = float.Parse(args[2], CultureInfo.InvariantCulture);

        DOTween.To(() => { return sprite.alpha; },
                   (float a) => { sprite.alpha = a; }, 0, duration);
    }

    /// <summary>
    /// If the ad is not ready and a load is pending, the click does nothing.
    /// </summary>
    public void OnClick_AdsButton() {
        FBLog.OnClickAdsButton();
        if (AdsManager.Instance.IsReady("ItemRewardVideo")) {
            SceneSingleton<BgmSoundManager>.Instance.stopBGM();
            AdsManager.Instance.ShowAds("ItemRewardVideo");
            gameObject.SetActive(false);
        } else {
            if (bLoding == false) {
                FBLog.DoNotHaveAds();
                SceneSingleton<MessagePopupManager>.Instance.MessagePopup("message_no_ads");
                // This call counts another miss. It requests a load only if this is the first
                // miss; otherwise the button takes the no_ads look.
                Set();
            }
        }
	}

    //PressToStart 전까지 Active
    private void On_GameManager_PressToStart(Notification notification) {
        gameObject.SetActive(false);
        isNotYetPlaying = false;
    }

    //게임을 첨 시작할때는 연출을 보여주기 위해 맨 처음 켜는 부분에서 끄고,
    //게임 첨 시작 이후에는 보여준다
    private void On_GameManager_GameReset(Notification notification) {
        if (isNotYetPlaying == false) {
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }
    }

    private void On_GameManager_ComingSoon(Notification notification) {
        gameObject.SetActive(false);
    }

    private void On_AdsManager_Ads_RequestFinished(Notification notification) {
        Set();
    }

    /// <summary>
    /// Each loop scales the shadow to 1.5 by 2 over 0.8 s and fades alpha from 0.8 to 0 between
    /// 0.25 s and 0.5 s. It then snaps both back, waits 0.5 s and repeats forever. The second
    /// shadow starts 0.025 s later, so the pulses are offset.
    /// </summary>
    private IEnumerator BGShadowAnimation() {
        Sequence shadow1 = DOTween.Sequence();
        bgShadow.alpha = 0.8f;
        bgShadow2.alpha = 0.8f;
        shadow1.Append(bgShadow.transform.DOScale(new Vector3(1.5f, 2f), 0.8f))
               .Insert(0.25f, DOTween.To(() => { return bgShadow.alpha; }, (float a) => { bgShadow.alpha = a; }, 0, 0.25f))
               .AppendCallback(
		            () => {
                        bgShadow.transform.localScale = Vector3.one;
                        bgShadow.alpha = 0.8f;
                    }
               )
               .AppendInterval(0.5f)
               .SetEase(Ease.OutSine)
               .SetLoops(-1);

        yield return new WaitForSeconds(0.025f);

        Sequence shadow2 = DOTween.Sequence();
        shadow2.Append(bgShadow2.transform.DOScale(new Vector3(1.5f, 2f), 0.8f))
               .Insert(0.25f, DOTween.To(() => { return bgShadow2.alpha; }, (float a) => { bgShadow2.alpha = a; }, 0, 0.25f))
               .AppendCallback(
		            () => {
                        bgShadow2.transform.localScale = Vector3.one;
                        bgShadow2.alpha = 0.8f;
                    }
               )
               .AppendInterval(0.5f)
               .SetEase(Ease.OutSine)
               .SetLoops(-1);
    }

    private IEnumerator CheckForAds() {
        adsAvailable = AdsManager.Instance.IsReady("ItemRewardVideo");
        if (!adsAvailable) {
            AdsManager.Instance.LoadAd("ItemRewardVideo");
        }

        yield return null;

        if (!adsAvailable) {
            bg.color = Color.gray;
            label.text = "No Ads";
        } else {
            bg.color = Color.white;
            label.text = "Watch Video";
        }
    }
}
