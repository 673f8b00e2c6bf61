/*
 * Fires missiles through EffectManager and keeps activeMissileList of missiles in flight. Each
 * missile is removed from the list when its MissileObject_Disable notification arrives. When the
 * list runs empty, MissileManager_AllMissileEnded is broadcast. Clear returns every tracked
 * missile to GameObjectPool without that broadcast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissileManager : SceneSingleton<MissileManager>
{
    [SerializeField]
    Transform missileParent;

    [SerializeField]
    MissileObject missilePrefab;

    [SerializeField]
    GuidedMissile guidedMissilePrefab;

    /// <summary>
    /// Filled only by FireCoroutine and emptied by RemoveMissile and Clear.
    /// </summary>
    public List<GameObject> activeMissileList
        = new List<GameObject>();

    private void Awake()
    {
        NotificationCenter notificationCenter = NotificationCenter.Instance;

        if(notificationCenter != null)
        {
            notificationCenter.AddObserver(On_MissileObject_Disable , Message.MissileObject_Disable);
        }
    }

    // 지정된 위치에 놓고 발사

    public void Fire( Block block , float delay = 0f )
    {
        // Uses the block's position as the launch point and its Num as the missile's value.
        EffectManager.Instance.FireMissile( block.transform.position , block.Num , delay );
    }


    public void Fire( Vector3 position , int value , float delay = 0f )
    {
        EffectManager.Instance.FireMissile( position , value , delay );
    }


    public void RemoveMissile( GameObject missile )
    {
        if( activeMissileList.Contains( missile ) )
        {
            activeMissileList.Remove( missile );
        }

        // The count is checked after every call, so AllMissileEnded is also sent when the missile
        // was not in the list or the list was already empty.
        if( activeMissileList.Count <= 0 )
        {
            NotificationCenter.Instance.SendNotification( Message.MissileManager_AllMissileEnded );
        }
    }

    #region 호밍 미사일 발사

    public void FireGuidedMissile( Block caster )
    {
        List<Enemy> enemyList = EnemyManager.Instance.curCore.enemyList;
        if( enemyList.Count > 0 )
        {
            // Random.Range with ints excludes the upper bound, so with 3 enemies the index is 0, 1
            // or 2. With no enemies, nothing is fired.
            Enemy target = enemyList[ Random.Range( 0 , enemyList.Count ) ];
            EffectManager.Instance.FireGuidedMissile( caster , target );
        }
    }


    public void FireGuidedMissile( Block caster , Enemy target )
    {
        EffectManager.Instance.FireGuidedMissile( caster , target );
    }

    #endregion

    public void Clear()
    {
        for( int i = 0; i < activeMissileList.Count; i++ )
        {
            GameObjectPool.Destroy( activeMissileList[ i ].gameObject );
        }
        activeMissileList.Clear();
    }

    void On_MissileObject_Disable( Notification notification )
    {
        // The sender must put the MissileObject under "missile".
        MissileObject missileObject = (MissileObject) notification.userInfo[ "missile" ];

        RemoveMissile( missileObject.gameObject );
    }

    #region 미사일 발사 코루틴

    IEnumerator FireCoroutine( Vector3 position , int value , float delay )
    {
        // The missile is created only after the delay, so it is not in activeMissileList while
        // waiting.
        yield return new WaitForSeconds( delay );

        MissileObject missile = GameObjectPool.Instantiate<MissileObject>( missilePrefab.gameObject );
        missile.transform.SetParent( missileParent );
        missile.transform.localScale = Vector3.one;
        missile.transform.position = position;
        missile.Value = value;
        // Tags the missile with the wave index that is current when it spawns, after the delay has
        // passed.
        missile.TargetWave = GameManager.Instance.mCurrentWaveListIndex;

        activeMissileList.Add( missile.gameObject );
    }

    #endregion
}
