/*
 * Shows a column of missile icons that tracks how many attacks remain in a game. Game init and
 * game start both call Clear and then Init. Clear kills the fade tweens, resets every icon and
 * empties the lists. Init activates one icon per GameManager.Attack_Count, swaps the last
 * Bonus_Attack icons to a bonus sprite, and places the containers and count label around the
 * column. Each AttackButton_OnClick outside fever time greys the next icon from the top and lowers
 * the remaining count. The panel hides on reset and fever start, reappears when fever ends, and
 * stays hidden in practice mode.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class UI_MissileCount : MonoBehaviour
{
    [SerializeField] private Transform missileParent;
    public UISprite topContainer;
    public UISprite bottomContainer;
    public Transform missileCountTrans;

    [SerializeField] private UILabel totalLabel;
    [SerializeField] private UILabel currentLabel;

    public List<UISprite> mMissiles = new List<UISprite>();        //총 미사일 참조
    public List<GameObject> mActiveMissiles = new List<GameObject>(); //Disable 되지 않은 것들 == Existing
    [SerializeField] private List<GameObject> mDisableMissiles = new List<GameObject>(); //Disable 된 미사일들의 리스트

    private bool isFever;
    private int useMissileCount;

    private void Awake()
    {
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        if(center != null)
        {
            center.AddObserver(On_GameManager_GameInit, Message.GameManager_GameInit);
            center.AddObserver(On_GameManager_GameStart, Message.GameManager_GameStart);
            center.AddObserver(On_AttackButton_OnClick, Message.AttackButton_OnClick, null, 9999);
            center.AddObserver(On_GameManager_GameReset, Message.GameManager_GameReset);
            center.AddObserver(On_FeverTime_On, Message.FeverTime_On);
            center.AddObserver(On_FeverTime_Off, Message.FeverTime_Off);
            center.AddObserver(On_GameManager_LineOverProduction, Message.GameManager_LineOverProduction);
        }

        // Init treats index 0 of mMissiles as the top icon and the last active one as the bottom,
        // and it needs at least Attack_Count entries here.
        Utility.FindComponentNSetList<UISprite>(missileParent, mMissiles);

        // Starts hidden; GameStart shows it outside practice mode.
        gameObject.SetActive(false);
    }


    private void OnDestroy()
    {
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        if (center != null)
        {
            center.RemoveObserver(On_GameManager_GameInit);
            center.RemoveObserver(On_GameManager_GameStart);
            center.RemoveObserver(On_AttackButton_OnClick);
            center.RemoveObserver(On_GameManager_GameReset);
            center.RemoveObserver(On_FeverTime_On);
            center.RemoveObserver(On_FeverTime_Off);
            center.RemoveObserver(On_GameManager_LineOverProduction);
        }
    }

    /// <summary>
    /// Must follow Clear, since it appends to mActiveMissiles. Attack_Count must be at least 1 and
    /// no smaller than Bonus_Attack, or the indexing below goes out of range.
    /// </summary>
    private void Init()
    {
        int missileCount = SceneSingleton<GameManager>.Instance.Attack_Count;

        for (int i = 0; i < missileCount; i++)
        {
            mMissiles[i].gameObject.SetActive(true);
            mActiveMissiles.Add(mMissiles[i].gameObject);
        }

        int totalCount = mActiveMissiles.Count - 1;
        int bonusCount = SceneSingleton<GameManager>.Instance.Bonus_Attack;
        // Walks backward from the last active icon. Example: 5 missiles with 2 bonus give indices
        // 4 and 3 the bonus sprite, while 0 to 2 keep the default icon set by Clear;
        // MakePixelPerfect resizes each widget to its new sprite's native size.
        for (int i = 0; i < bonusCount; i++)
        {
            UISprite sprite = mActiveMissiles[totalCount].GetComponent<UISprite>();
            sprite.spriteName = "reward_roket_04";
            sprite.MakePixelPerfect();
            totalCount--;
        }

        Vector3 topPos = mActiveMissiles[0].transform.localPosition;
        Vector3 bottomPos = mActiveMissiles[mActiveMissiles.Count - 1].transform.localPosition;

        // Containers sit 30 units beyond the first and last icons, and the count label sits 40
        // below the bottom container. With icons at y 100 and -100 that gives 130, -130 and -170.
        topContainer.transform.localPosition = new Vector3(0, topPos.y + 30);
        bottomContainer.transform.localPosition = new Vector3(0, bottomPos.y - 30);

        missileCountTrans.localPosition = new Vector3(missileCountTrans.localPosition.x, bottomContainer.transform.localPosition.y - 40f);

        totalLabel.text = missileCount.ToString();
        currentLabel.text = missileCount.ToString();
    }

    private void Clear()
    {
        DOTween.Kill("UIMissileCount");

        // Resets every icon, not only the active ones, so a smaller Attack_Count in the next game
        // leaves no leftover visible or grey icons.
        for (int i = 0; i < mMissiles.Count; i++)
        {
            UISprite sprite = mMissiles[i];
            sprite.spriteName = "icon_missile";
            sprite.MakePixelPerfect();
            sprite.color = Color.white;
            sprite.alpha = 1f;
            sprite.gameObject.SetActive(false);
        }

        mActiveMissiles.Clear();
        mDisableMissiles.Clear();

        isFever = false;
        // Zeroing useMissileCount restarts the greying from the top icon.
        useMissileCount = 0;
    }

    private void Set()
    {
        // The bound is the full icon list, so greying stops once every icon has been used, but the
        // label is still refreshed on each call. Example: 5 active icons after 2 calls show 3.
        if (mMissiles.Count > useMissileCount)
        {
            UISprite uiSprite = mMissiles[useMissileCount];
            uiSprite.color = new Color(0.3019608f, 0.3019608f, 0.3019608f);
            useMissileCount++;
        }           

        currentLabel.text = (mActiveMissiles.Count - useMissileCount).ToString();
    }

    private void On_AttackButton_OnClick(Notification notification)
    {
        // Attacks during fever time leave the icons and the count unchanged.
        if (SceneSingleton<GameManager>.Instance.CurrentState != eGameState.FeverTime)
        {
            Set();
        }
    }

    private void On_GameManager_SetAttackCount(Notification notification)
    {
        if (isFever == false)
        {
            Set();
        }
    }

    private void On_GameManager_GameInit(Notification notification)
    {
        Clear();
        Init();
    }

    private void On_GameManager_GameStart(Notification notification)
    {
        Clear();
        Init();

        // Clear and Init run in every mode, but the panel is shown only outside practice mode.
        if(SceneSingleton<GameManager>.Instance.CurrentGameMode != eGameMode.PracticeMode)
            gameObject.SetActive(true);

    }

    private void On_GameManager_GameReset(Notification notification)
    {
        gameObject.SetActive(false); 
    }
    
    private void On_FeverTime_On(Notification notification)
    {
        gameObject.SetActive(false);
    }

    private void On_FeverTime_Off(Notification notification)
    {
        if(SceneSingleton<GameManager>.Instance.CurrentGameMode != eGameMode.PracticeMode)
            gameObject.SetActive(true);
    }

    private void On_AdsReward_GET(Notification notification)
    {
    }

    private void On_GameManager_SetBonusAttackCnt(Notification notification)
    {
        if (isFever == false)
        {
            Set();
        }
    }

    private void On_BlockManager_MissileFire_Start(Notification notification)
    {
        if (isFever == false)
        {
            Set();
        }
    }

    private void On_GameManager_LineOverProduction(Notification notification)
    {

        for(int i = 0; i < mActiveMissiles.Count; i++)
        {
            UISprite sprite = mActiveMissiles[i].GetComponent<UISprite>();
            // Fades over 1.2 s; the id lets the DOTween.Kill in Clear stop it before Clear sets
            // alpha back to 1.
            DOTween.To(() => sprite.alpha, (float a) => { sprite.alpha = a; }, 0f, 1.2f).SetId("UIMissileCount");
        }
    }
}
