/*
 * Plays a reward sequence in which a rocket flies into the missile counter and becomes one more
 * missile. Tapping GET stops the animator, shrinks the decor and runs Production, which copies the
 * game's missile counter into the popup, adds one Bonus_Attack, flies the rocket to the first free
 * slot, reveals it, fades everything out and destroys the popup. A
 * MissileCount_AlphaAppear_Finished notification starts a separate rocket flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;

public class Popup_AdsReward : MonoBehaviour
{
    [SerializeField] private GameObject popupObject;
    [SerializeField] private UISprite rocket;
    [SerializeField] private UISprite glow;
    [SerializeField] private GameObject NEW;
    [SerializeField] private GameObject button;
    [SerializeField] private ParticleSystem particle;
    [SerializeField] private Transform[] paths;

    private Animator animator;
    private Animator SelfAnimator
    {
        get
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
                
            }
            return animator;
        }
    }

    private void Awake()
    {
        NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
        if (notificationCenter != null)
        {
            notificationCenter.SendNotification(Message.Popup_Open);
            notificationCenter.AddObserver(On_MissileCount_AlphaAppear_Finished, Message.MissileCount_AlphaAppear_Finished);
        }

        // Returns the background music to the normal track while the reward shows.
        SceneSingleton<BgmSoundManager>.Instance.ChangeBGM(BgmSoundManager.EBgm.Normal);
    }

    private void OnDestroy()
    {
        NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
        if (notificationCenter != null)
        {
            notificationCenter.SendNotification(Message.Popup_Close);
            notificationCenter.RemoveObserver(On_MissileCount_AlphaAppear_Finished);
        }
    }

    private void OnEnable()
    {
        GameSceneSound.Instance.playSound(EGameSceneSound.RewardVideo_GET);
    }

    /// <summary>
    /// Expects child name, duration and start alpha separated by commas, e.g. "glow,0.5,1" finds
    /// the child glow, sets alpha 1 and fades it to 0 over 0.5 s; InvariantCulture keeps the dot as
    /// decimal separator on any device locale. Fewer than three parts throws.
    /// </summary>
    public void SetSpriteAlpha(string param)
    {
        string[] param2 = param.Split(',');
        UISprite sprite = Utility.FindInChild(param2[0], transform).GetComponent<UISprite>();
        float duration = float.Parse(param2[1], CultureInfo.InvariantCulture);
        sprite.alpha = float.Parse(param2[2], CultureInfo.InvariantCulture);

        DOTween.To(() => sprite.alpha, a => sprite.alpha = a, 0f, duration);
    }

    private bool alreadyGet;
    public void OnClick_GET()
    {
        // Guards against repeat taps so Production and the bonus run only once per popup.
        if (alreadyGet) return;

        alreadyGet = true;
        SelfAnimator.SetTrigger("OnClickButton");
        particle.Stop();
        // With the animator off, glow, NEW badge and button shrink to zero over 0.5 s.
        SelfAnimator.enabled = false;
        glow.transform.DOScale(0f, 0.5f);
        NEW.transform.DOScale(0f, 0.5f);
        button.transform.DOScale(0f, 0.5f);
        
        StartCoroutine(Production());
    }

    private IEnumerator Production()
    {
        UI_MissileCount missileCount = SceneSingleton<UIManager>.Instance.UIMissileCount;

        // Works on a copy of the live counter, parented to the popup and placed over the original,
        // so the sequence can hide and fade parts without touching the game's own counter.
        GameObject go = NGUITools.AddChild(popupObject, missileCount.gameObject);
        go.SetActive(true);
        go.transform.position = missileCount.transform.position; // 기존 미사일 표시 덮어씌우기.
        missileCount = go.GetComponent<UI_MissileCount>(); // 새로 생성한 오브젝트에서 UI_MissileCount를 받음.

        SceneSingleton<GameManager>.Instance.Bonus_Attack++; // 게임씬에 실제 반영되는 부분
        for (int i = 0; i < missileCount.mActiveMissiles.Count; i++)
        {
            UISprite sprite = missileCount.mActiveMissiles[i].GetComponent<UISprite>();
            sprite.alpha = 0f;
            sprite.gameObject.SetActive(true);
            DOTween.To(() => sprite.alpha, a => sprite.alpha = a, 1f, 0.5f);
        }

        missileCount.topContainer.gameObject.SetActive(false);
        missileCount.bottomContainer.gameObject.SetActive(false);
        missileCount.missileCountTrans.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        // Index Count is the first slot past the active missiles: with 3 active, the rocket
        // targets mMissiles[3]; mMissiles must hold more entries than are active.
        Vector3 position = missileCount.mMissiles[missileCount.mActiveMissiles.Count].transform.position;
        Vector3 localGoal = rocket.transform.InverseTransformPoint(position);
        Vector3[] path = new Vector3[] { paths[0].localPosition, paths[1].localPosition, paths[2].localPosition, localGoal };

        UISprite newMissileSprite = null;
        // Scale and rotation run for the same 1.5 s as the path so all three finish together.
        rocket.transform.DOScale(new Vector3(0.1f,0.1f,0.1f), 1.5f);
        rocket.transform.DOLocalRotate(new Vector3(0, 0, 90), 1.5f);
        // WaitForCompletion holds the coroutine until the path ends and OnComplete has swapped the
        // rocket for the slot's missile, popping it in with an elastic ease.
        yield return rocket.transform.DOLocalPath(path, 1.5f, PathType.CatmullRom, PathMode.TopDown2D, 10).SetEase(Ease.InSine).OnComplete(delegate { 
            rocket.gameObject.SetActive(false);

            GameObject missile = missileCount.mMissiles[missileCount.mActiveMissiles.Count].gameObject;
            newMissileSprite = missile.GetComponent<UISprite>();
            newMissileSprite.spriteName = "reward_roket_04";
            newMissileSprite.MakePixelPerfect();
            missile.SetActive(true);
            missile.transform.localScale = Vector3.zero;
            missile.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
        }).WaitForCompletion();

        yield return new WaitForSeconds(0.5f);

        // Count + 1 also covers index Count, the slot just filled, so the new missile fades out
        // with the rest.
        for (int i = 0; i < missileCount.mActiveMissiles.Count + 1; i++)
        {
            UISprite sprite = missileCount.mMissiles[i].GetComponent<UISprite>();
            sprite.alpha = 1f;
            sprite.gameObject.SetActive(true);
            DOTween.To(() => sprite.alpha, a => sprite.alpha = a, 0f, 0.5f);
        }
        // 0.6 s outlasts the 0.5 s fade before the popup destroys itself, which sends Popup_Close.
        yield return new WaitForSeconds(0.6f);

        Destroy(gameObject);
    }

    private void On_MissileCount_AlphaAppear_Finished(Notification notification)
    {
        SelfAnimator.enabled = false; // Animator 작동 중지.
        UI_MissileCount missileCount = (UI_MissileCount)notification.userInfo["UIMissileCount"];

        GameObject go = NGUITools.AddChild(popupObject, missileCount.gameObject);

        // Same slot choice as Production, but the flight uses five waypoints and shrinks the
        // rocket to zero over 1.5 s.
        Vector3 position = missileCount.mMissiles[missileCount.mActiveMissiles.Count].transform.position;
        Vector3 localGoal = rocket.transform.InverseTransformPoint(position);
        Vector3[] path = new Vector3[] { paths[0].localPosition, paths[1].localPosition, paths[2].localPosition
        , paths[3].localPosition, paths[4].localPosition, localGoal };
        rocket.transform.DOLocalPath(path, 1.5f, PathType.CatmullRom, PathMode.TopDown2D, 10).SetEase(Ease.InSine);
        rocket.transform.DOScale(Vector3.zero, 1.5f);
    }
}
