using UnityEngine;

/// <summary>
/// Holds per-session combat stats fed by notifications; values persist across scenes until Clear.
/// </summary>
public class RecordManager : Singleton<RecordManager> {

    /// <summary>
    /// 적 처치 수
    /// </summary>
    public int kill;

    /// <summary>
    /// 총 쏜 미사일
    /// </summary>
    public int totalFireMissileCnt;

    /// <summary>
    /// 명중된 미세일
    /// </summary>
    public int hitMissileCnt;

    /// <summary>
    /// 총 가한 데미지
    /// </summary>
    public float totalDamage;

    public int normalMissileFireCnt;

    public int blockMoveCnt;


    public RawStageData rawStageData;

    /// <summary>
    /// The missile-start and game-start handlers in this class are not registered here; hits are
    /// counted by Enemy.Hit itself.
    /// </summary>
    public void AddObserver() {

        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        if (center != null) {
            center.AddObserver(On_Enemy_Dead, Message.Enemy_Dead);
            center.AddObserver(On_Enemy_Hit, Message.Enemy_Hit);
            center.AddObserver(On_GameManager_GameReset, Message.GameManager_GameReset);
            center.AddObserver(On_MissileObject_Fire, Message.MissileObject_Fire);
            center.AddObserver(On_BlockManager_BlockMoveStart, Message.BlockManager_BlockMoveStart);
        }
    }

    public void RemoveObserver() {

        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        if (center != null) {
            center.RemoveObserver(On_Enemy_Dead);
            center.RemoveObserver(On_Enemy_Hit);
            center.RemoveObserver(On_GameManager_GameReset);
            center.RemoveObserver(On_MissileObject_Fire);
            center.RemoveObserver(On_BlockManager_BlockMoveStart);
        }
    }

    /// <summary>
    /// 최종 정확도를 반환하는 함수
    /// </summary>
    /// <returns></returns>
    public float GetMissileAccuracy() {
        // No missiles fired gives 0 rather than dividing by zero.
        if (totalFireMissileCnt <= 0) {
            return 0;
        }
        // Integer-safe ratio as a percentage: 7 hits from 10 fired gives 70. It is clamped to 100
        // because hits can be counted without a matching fire.
        float final = hitMissileCnt / (float)(totalFireMissileCnt) * 100;
        if (final > 100) {
            final = 100;
        }
        return final;
    }

    //이것만 쓸줄알고 모든것을 Clear로 초기화를 해버림 
    public void Clear(bool removeObserver = true) {

        kill = 0;
        totalFireMissileCnt = 0;
        hitMissileCnt = 0;
        totalDamage = 0;
        normalMissileFireCnt = 0;
        blockMoveCnt = 0;
        // Clearing also unsubscribes unless told not to, so no further events are counted until
        // AddObserver is called again; a game reset keeps counting.
        if (removeObserver) {
            RemoveObserver();
        }
    }

    void On_Enemy_Dead(Notification notification) {
        kill++;
    }

    /// <summary>
    /// 미사일이 맞았을 때
    /// </summary>
    /// <param name="notification"></param>
    void On_BlockManager_MissileFire_Start(Notification notification) {
       hitMissileCnt++;
    }


    //GameManager 의 Attackcount로 totalFireMissileCnt을 구함 
    void On_GameManager_GameStart(Notification notification) {
        // Overwrites the running fire count instead of adding to it.
        totalFireMissileCnt = SceneSingleton<GameManager>.Instance.Attack_Count;
    }

    /// <summary>
    /// 미사일을 쏠 때
    /// </summary>
    /// <param name="notification"></param>
    void On_MissileObject_Fire(Notification notification) {
        totalFireMissileCnt++;
    }


    void On_Enemy_Hit(Notification notification) {
        //피버 타임에는 기록이 추가되지 않는다.
        if(SceneSingleton<GameManager>.Instance.CurrentState != eGameState.FeverTime) {
            // Expects userInfo to hold an int under "damage"; a missing key or another boxed type
            // throws. The hit itself is already counted by Enemy.Hit.
            int damage = (int)notification.userInfo["damage"];
            totalDamage += damage;
        }
        
    }

    void On_GameManager_GameReset(Notification notification) {
        Clear(false);
    }

    /// <summary>
    /// 블록 움직일 때마다 Count 호출!
    /// </summary>
    /// <param name="notification"></param>
    void On_BlockManager_BlockMoveStart(Notification notification) {
        blockMoveCnt++;
    }

}
