/*
 * Queues enemies that have a skill and plays those skills one at a time after an enemy turn. Both
 * the attack-end and skill-end notifications call CheckNUseSkill. That method takes the oldest
 * queued enemy, switches the game to UseEnemySkill and plays its skill animation, or returns the
 * game to Input when the queue is empty. Each skill's end notification thereby triggers the next
 * skill.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySkillManager : SceneSingleton< EnemySkillManager > {

    [SerializeField]
    Transform enemySkillParent;

    //============================================================

    List< HasSkillEnemy > enemiesToUseSkill = new List<HasSkillEnemy>();

    //============================================================

    void Awake()
    {
        var notificationCenter = SceneSingleton< NotificationCenter >.Instance;

        if( notificationCenter != null )
        {
            notificationCenter.AddObserver( On_EnemyManager_EnemyAttack_End, Message.EnemyManager_EnemyAttack_End );
            notificationCenter.AddObserver( On_EnemySkill_End, Message.EnemySkill_End );
        }
    }

    //============================================================

    private void OnDestroy()
    {
        base.OnDestroy();

        var notificationCenter = SceneSingleton< NotificationCenter >.Instance;

        if (notificationCenter != null)
        {
            notificationCenter.RemoveObserver(On_EnemyManager_EnemyAttack_End);
            notificationCenter.RemoveObserver(On_EnemySkill_End);
        }
    }

    //============================================================

    public void AddEnemy( HasSkillEnemy enemy )
    {
        // Duplicates are ignored, so an enemy is queued at most once until it has been taken out.
        if( !enemiesToUseSkill.Contains( enemy ) )
        {
            enemiesToUseSkill.Add( enemy );
        }
    }

    //============================================================

    void CheckNUseSkill()
    {
        if( enemiesToUseSkill.Count > 0 )
        {
            SceneSingleton< GameManager >.Instance.TryChangeState( eGameState.UseEnemySkill );

            // Oldest first: entries are taken from the front in the order AddEnemy received them.
            var enemy = enemiesToUseSkill[ 0 ];
            enemiesToUseSkill.RemoveAt( 0 );

            enemy.PlaySkillAnimation();
        }
        else
        {
            SceneSingleton< GameManager >.Instance.TryChangeState( eGameState.Input );
        }
    }

    //============================================================

    void On_EnemyManager_EnemyAttack_End( Notification notification )
    {
        CheckNUseSkill();
    }

    void On_EnemySkill_End( Notification notification )
    {
        CheckNUseSkill();
    }
}
