/*
 * Runs the enemy side of a scene: it builds the enemy cores for the current stage, exposes enemy
 * prefabs by key, and answers game notifications. Set loads the stage's wave list, creates the
 * core that later calls work on through curCore, and scales it to the enemy grid width. Update
 * tracks the lowest enemy each frame, the enemy-death handler removes dead enemies from every
 * core, and a press-start handler picks which enemies the firing blocks will aim at. Clear
 * destroys the cores and should run before Set is called again.
 */
using UnityEngine;

using System.Collections.Generic;
using DG.Tweening;

public class EnemyManager : SceneSingleton<EnemyManager>
{
    #region Const
    /// <summary>
    /// Seconds; public so other classes can time their moves to match.
    /// </summary>
    public const float enemyMoveDuration = 0.3f;
    #endregion

    #region Inspector

    [Space(5)]
    [SerializeField]
    Transform coreParent;

    [SerializeField]
    Transform enemyTomb;

    [Header("- Enemy Prefab")]
    [SerializeField]
    Enemy normalA;
    [SerializeField]
    Enemy normalB;
    [SerializeField]
    Enemy normalC;
    [SerializeField]
    Enemy normalD;
    [SerializeField]
    Enemy bossA;
    [SerializeField]
    Enemy bossB;
    [SerializeField]
    Enemy bossC;
    [SerializeField]
    Enemy bossD;

    #endregion

    #region Property
    /// <summary>
    /// Filled by Set from the stage's wave data; only CreateCores reads it when building cores.
    /// </summary>
    List<WaveData> waveList = new List<WaveData>();
    
    [Header("- Core")]
    public List<EnemyManagerCore> coreList = new List<EnemyManagerCore>();
    /// <summary>
    /// Set by CreateCore (or CreateCores); GetRandomEnemyInCurCore and CreateEnemy_ForPracticeMode
    /// read it and fail if Set has not run.
    /// </summary>
    public EnemyManagerCore curCore = null;
    int curCoreIndex = 0;

    /// <summary>
    /// Sums the enemy lists of every core; 0 when there are no cores.
    /// </summary>
    public int TotalEnemyCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < coreList.Count; i++)
            {
                count += coreList[i].enemyList.Count;
            }
            return count;
        }
    }

    public List<HasSkillEnemy> enemiesToUseSkillSoon = new List<HasSkillEnemy>();

    public List<Enemy> deadAnimatingEnemies = new List<Enemy>();

    [Header("- Practice Mode")]
    [SerializeField]
    Transform practiceTransform;

    /// <summary>
    /// Vertical gap used by CreateCores to stack wave cores.
    /// </summary>
    float plusY = 0;

    #endregion

    #region Unity Loop

    void Awake()
    {
		// Observers are only registered when a NotificationCenter exists; OnDestroy removes the
		// same three handlers.
		NotificationCenter instance = SceneSingleton<NotificationCenter>.Instance;
		if (instance != null) 
		{
			instance.AddObserver (On_GameManager_NextWave, Message.GameManager_NextWave);
			instance.AddObserver(On_Enemy_Dead, Message.Enemy_Dead, null, -9999);
			instance.AddObserver(On_Input_PressStart, Message.Input_PressStart);
		}
        
    }

    private void OnDestroy()
    {
        NotificationCenter instance = SceneSingleton<NotificationCenter>.Instance;
        if (instance != null)
        {
            instance.RemoveObserver(On_GameManager_NextWave);
            instance.RemoveObserver(On_Enemy_Dead);
            instance.RemoveObserver(On_Input_PressStart);
        }
    }

    void Update()
    {
        // Re-checked every frame because enemies move and die between frames.
        SetBottomEnemy();
    }

    #endregion
    #region Logic
    /// <summary>
    /// Builds a single core and then scales every core in coreList to the grid width. A second call
    /// without Clear appends another core and moves curCore to it, leaving the old one in place.
    /// </summary>
    public void Set()
    {
        int index = UserDataManager.Instance.CurStageIndex;

        this.waveList = Singleton<GameDataManager>.Instance.GetWaveDataListByStageIndex(index);
        
        CreateCore();
        
        // Wider grids shrink the cores: 4 columns keep scale 1, 5 use 0.8, 6 use 0.65, 7 use 0.57.
        // Any other width keeps the scale of one that CreateCore gave.
        switch(SceneSingleton<EnemyTileManager>.Instance.ENEMY_COUNT_X)
        {
            case 4:
                {
                    for (int i = 0; i < coreList.Count; i++)
                    {
                        coreList[i].transform.localScale = Vector3.one;
                    }
                }
                break;
            case 5:
                {
                    for (int i = 0; i < coreList.Count; i++)
                    {
                        coreList[i].transform.localScale = Vector3.one * 0.8f;
                    }
                }
                break;
            case 6:
                {
                    for (int i = 0; i < coreList.Count; i++)
                    {
                        coreList[i].transform.localScale = Vector3.one * 0.65f;
                    }
                }
                break;
            case 7:
                {
                    for (int i = 0; i < coreList.Count; i++)
                    {
                        coreList[i].transform.localScale = Vector3.one * 0.57f;
                    }
                }
                break;
            default:
                break;
        }
    }
    public void Clear()
    {
        // Resets the index and list but not curCore, so curCore may still refer to a destroyed
        // core until Set runs again.
        for (int i = 0; i < coreList.Count; i++)
        {
            Destroy(coreList[i].gameObject);
        }
        coreList.Clear();
        curCoreIndex = 0;
    }

    /// <summary>
    /// Builds one core per wave, stacked upward at plusY * wave index: with three waves they sit at
    /// local y 0, 3220 and 6440. Each core is then linked to its neighbours through preCore and
    /// nextCore, and the first core becomes current.
    /// </summary>
    void CreateCores()
    {
        plusY = 3220f;
        for (int i = 0; i < waveList.Count; i++)
        {
            StringEditorGH.AppendFormat("Wave {0}", i + 1);
            GameObject waveGO = new GameObject(StringEditorGH.GetString());
            EnemyManagerCore c = waveGO.AddComponent<EnemyManagerCore>();
            c.wave = i;
            c.Set(waveList[i]);            
            c.transform.SetParent(coreParent);
            c.transform.localScale = Vector3.one;
            c.transform.localPosition = new Vector3(0, plusY * i);
            coreList.Add(c);
        }

        for (int i = 0; i < coreList.Count; i++)
        {
            // This local hides the curCore field; the field itself is only assigned after the
            // loop.
            EnemyManagerCore curCore = coreList[i];
            if (i > 0)
            {
                curCore.preCore = coreList[i - 1];
            }
            if (coreList.Count - 1 > i)
            {
                curCore.nextCore = coreList[i + 1];
            }
        }

        if (coreList.Count > 0)
        {
            curCore = coreList[0];
        }
    }   

    /// <summary>
    /// Creates one core for wave 0 at the parent's origin, adds it to coreList and makes it
    /// current.
    /// </summary>
    void CreateCore()
    {
        StringEditorGH.AppendFormat("EnemyManagerCore");
        GameObject waveGO = new GameObject(StringEditorGH.GetString());
        EnemyManagerCore c = waveGO.AddComponent<EnemyManagerCore>();
        c.wave = 0;
        c.Set();
        c.transform.SetParent(coreParent);
        c.transform.localScale = Vector3.one;
        c.transform.localPosition = Vector3.zero;
        coreList.Add(c);
        curCore = c;
    }

    /// <summary>
    /// Returns false as soon as any core still lists an enemy; with no cores, or all lists empty,
    /// it returns true.
    /// </summary>
    public bool CheckEnemyAllDead()
    {
        for (int i = 0; i < coreList.Count; i++)
        {
            EnemyManagerCore core = coreList[i];
            if (core.enemyList.Count > 0)
            {
                return false;
            }
            else
            {
                for (int j = 0; j < core.enemyList.Count; j++)
                {
                    Enemy enemy = core.enemyList[j];
                    if (!enemy.IsWillBeDead)
                    {
                        return false;
                    }
                }
            }            
        }
        return true;
    }

    /// <summary>
    /// Maps a key to one of the eight inspector prefabs; an unknown key returns null, and a
    /// matching key whose prefab field is unassigned will throw.
    /// </summary>
    public GameObject GetPrefabByName(string name)
    {
        GameObject enemy = null;
        switch (name)
        {
            case "normalA":
                enemy = normalA.gameObject;
                break;
            case "normalB":
                enemy = normalB.gameObject;
                break;
            case "normalC":
                enemy = normalC.gameObject;
                break;
            case "normalD":
                enemy = normalD.gameObject;
                break;
            case "bossA":
                enemy = bossA.gameObject;
                break;
            case "bossB":
                enemy = bossB.gameObject;
                break;
            case "bossC":
                enemy = bossC.gameObject;
                break;
            case "bossD":
                enemy = bossD.gameObject;
                break;
            default:
                break;
        }

        return enemy;
    }
    #endregion
    #region AutoMove

    void NextWave()
    {
        
    }

    void NextWaveMovingEnd()
    {
        // Tells listeners the wave move has finished.
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EnemyManager_NextWaveMovingEnd);
    }

    public void EnemyAttack()
    {
        // The start notification is sent before any core is told to attack.
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EnemyManager_EnemyAttack_Start);

        for (int i = 0; i < coreList.Count; i++)
        {
            coreList[i].EnemyAttack();
        }
    }
    #endregion
    #region OilEffect

    /// <summary>
    /// Lowest enemy seen in the lowest core; it is only replaced by an enemy lower on screen, and
    /// On_Enemy_Dead resets it to null when that enemy dies.
    /// </summary>
    public Enemy bottomEnemy;
    /// <summary>
    /// First finds the core with the smallest world y, then scans its enemies for one lower than
    /// the current bottomEnemy. A lower enemy in another core is not considered.
    /// </summary>
    void SetBottomEnemy()
    {
        EnemyManagerCore dCore = null;
        for (int i = 0; i < coreList.Count; i++)
        {
            EnemyManagerCore core = coreList[i];
            if (dCore == null)
            {
                dCore = core;
            }
            if (dCore.transform.position.y > core.transform.position.y)
            {
                dCore = core;
            }
        }
        if (dCore != null)
        {
            List<Enemy> enemyList = dCore.enemyList;
            for (int i = 0; i < enemyList.Count; i++)
            {
                Enemy enemy = enemyList[i];
                if (bottomEnemy == null)
                {
                    bottomEnemy = enemy;
                }
                if (bottomEnemy.transform.position.y > enemy.transform.position.y)
                {
                    bottomEnemy = enemy;
                }
            }
        }        
    }
    #endregion
    #region Tomb

    /// <summary>
    /// Moves a dead enemy under the tomb transform and broadcasts it under the "enemy" key; a null
    /// enemy is ignored.
    /// </summary>
    public void GoToTomb(Enemy enemy)
    {
        if (enemy != null)
        {
            enemy.transform.SetParent(enemyTomb);
            if (SceneSingleton<NotificationCenter>.Instance != null)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("enemy", enemy);
                SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EnemyManager_Enemy_GoToTomb, parameters);
            }
        }
    }


    public Enemy GetRandomEnemyInCurCore()
    {
        List<Enemy> enemyList = curCore.enemyList;
        if (enemyList.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so every index from 0 to
            // Count - 1 can be picked; an empty list returns null.
            return enemyList[Random.Range(0, enemyList.Count)];
        }
        return null;
    }

    /// <summary>
    /// Spawns the next enemy in the current core after preEnemy, one data index higher and capped
    /// at 18: index 17 gives 18, and index 18 gives 19, which is clamped back to 18.
    /// </summary>
    public void CreateEnemy_ForPracticeMode(Enemy preEnemy)
    {
        int enemyIndex = preEnemy.Enemy_Data.Index + 1;
        if(SceneSingleton<TutorialManager>.Instance.IsTutorial)
        {
            // During these two tutorial steps, index 46 jumps to 10 and index 47 jumps to 46
            // instead of following the +1 rule.
            if (UserDataManager.Instance.CurTutorial == eTutorialType.Step4_DoIt
              || UserDataManager.Instance.CurTutorial == eTutorialType.Step1_2048)
            {
                if (preEnemy.Enemy_Data.Index == 46)
                {
                    enemyIndex = 10;
                }
                else if (preEnemy.Enemy_Data.Index == 47)
                {
                    enemyIndex = 46;
                }
                else
                {
                    if (enemyIndex > 18)
                    {
                        enemyIndex = 18;
                    }
                }
            }
            else
            {
                if (enemyIndex > 18)
                {
                    enemyIndex = 18;
                }
            }
        }
        else
        {
            if (enemyIndex > 18)
            {
                enemyIndex = 18;
            }
        }
        // The new enemy is created on the same tile as preEnemy.
        Enemy enemy = curCore.CreateEnemy(preEnemy.CurrentTile, enemyIndex);
        var enemyTransform = enemy.transform;
        var tileTransform = preEnemy.CurrentTile.transform;
        // Starts 1.2 units above the tile and eases down onto it over 2 seconds.
        var enemyStartPos = new Vector3(tileTransform.position.x, tileTransform.position.y + 1.2f);
        enemyTransform.position = enemyStartPos;        
        enemyTransform.DOMove(tileTransform.position, 2f).SetEase(Ease.InOutCubic).OnComplete(() =>
        {
           
        });
    }
    #endregion
    #region Callback

    void On_GameManager_NextWave(Notification notification)
    {
        // A new wave is handled by making every core attack.
        EnemyAttack();
    }

    void On_Enemy_Dead(Notification notification)
    {
        // Reads the "enemy" entry, the same key GoToTomb sends; the notification must carry it.
        Enemy enemy = (Enemy)notification.userInfo["enemy"];
        if (enemy != null)
        {
            // Every core is asked to remove the enemy, so it does not matter which core held it.
            for (int i = 0; i < coreList.Count; i++)
            {
                EnemyManagerCore core = coreList[i];
                core.RemoveEnemy(enemy);
            }

            if (enemy == bottomEnemy)
            {
                bottomEnemy = null;
            }
        }
    }

    /// <summary>
    /// Decides which enemies the missile-ready blocks will aim at. Blocks are grouped by row and
    /// sorted left to right; enemies are grouped by each column their tiles cover and sorted by y
    /// ascending. Each block then subtracts its number from the first enemy in its column whose
    /// tracked value is still above zero, and each targeted enemy gets one aiming effect. Only the
    /// local copy in dEnemyValue is reduced, never the enemy's own value.
    /// </summary>
    void On_Input_PressStart(Notification notification)
    {
         
        
        Dictionary<float, List<Block>> dBlockList = new Dictionary<float, List<Block>>();
        Dictionary<float, List<Enemy>> dEnemyList = new Dictionary<float, List<Enemy>>();
        List<Enemy> cantFireEnemyList = new List<Enemy>();
        // Working copy of each enemy's value, so later blocks see the damage earlier blocks would
        // deal.
        Dictionary<Enemy, int> dEnemyValue = new Dictionary<Enemy, int>();
        List<Block> blockList = SceneSingleton<BlockManager>.Instance.activeBlockList;
        for (int i = 0; i < blockList.Count; i++)
        {
            Block block = blockList[i];
            if(block.IsCanFireMissile)
            {
                if (dBlockList.ContainsKey(block.Location.y))
                {
                    dBlockList[block.Location.y].Add(block);
                }
                else
                {
                    List<Block> list = new List<Block>();
                    list.Add(block);
                    dBlockList.Add(block.Location.y, list);
                }
            }            
        }

        using (var e = dBlockList.GetEnumerator())
        {
            while (e.MoveNext())
            {
                float key = e.Current.Key;
                List<Block> dBlockListA = e.Current.Value;
                dBlockListA.Sort(delegate (Block a, Block b)
                {
                    float curA = a.Location.x;
                    float curB = b.Location.x;
                    if (curA > curB)
                    {
                        return 1;
                    }
                    else if (curA < curB)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                });
            }
        }       

        #region CantFireEnemyList

        for (int i = 0; i < coreList.Count; i++)
        {
            for (int j = 0; j < coreList[i].enemyList.Count; j++)
            {
                Enemy enemy = coreList[i].enemyList[j];
                // Add throws if the same enemy is in more than one core list.
                dEnemyValue.Add(enemy, enemy.Value);
                EnemyTile[] tileArr = enemy.TileArr;
                // An enemy that covers several tiles is listed under each of their columns, so
                // blocks in any of those columns can target it.
                for (int k = 0; k < tileArr.Length; k++)
                {
                    EnemyTile tile = tileArr[k];
                    if (dEnemyList.ContainsKey(tile.location.x))
                    {
                        dEnemyList[tile.location.x].Add(enemy);
                    }
                    else
                    {
                        List<Enemy> list = new List<Enemy>();
                        list.Add(enemy);
                        dEnemyList.Add(tile.location.x, list);
                    }
                }
            }
        }

        using (var e = dEnemyList.GetEnumerator())
        {
            while (e.MoveNext())
            {
                List<Enemy> dEnemyListA = e.Current.Value;
                dEnemyListA.Sort(delegate (Enemy a, Enemy b)
                {
                    float curA = a.location.y;
                    float curB = b.location.y;
                    if (curA > curB)
                    {
                        return 1;
                    }
                    else if (curB > curA)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                });
            }
        }

        // Row order comes from the dictionary, which does not sort its keys; inside a row, blocks
        // run left to right.
        using (var e = dBlockList.GetEnumerator())
        {
            while (e.MoveNext())
            {
                float key = e.Current.Key;
                List<Block> dBlockListA = e.Current.Value;

                for (int i = 0; i < dBlockListA.Count; i++)
                {
                    Block block = dBlockListA[i];
                    if (dEnemyList.ContainsKey(block.Location.x))
                    {
                        List<Enemy> enemyList = dEnemyList[block.Location.x];
                        for (int j = 0; j < enemyList.Count; j++)
                        {
                            Enemy enemy = enemyList[j];
                           
                            if (dEnemyValue.ContainsKey(enemy))
                            {
                                int eValue = dEnemyValue[enemy];
                                // An enemy already brought to zero or below is skipped, so the
                                // block moves on to the next enemy in the column. Example: an
                                // enemy with value 5 and blocks of 3 and 4 in its column ends at 2
                                // and then -2, and a third block goes to the enemy after it.
                                if (eValue <= 0)
                                {
                                    continue;
                                }
                                dEnemyValue[enemy] -= block.Num;
                                // The aiming effect plays only the first time an enemy is
                                // targeted, even if several blocks hit it.
                                if (!cantFireEnemyList.Contains(enemy))
                                {
                                    cantFireEnemyList.Add(enemy);
                                    SceneSingleton<EffectManager>.Instance.PlayMissileAimingEffect(enemy);                            
                                }
                                // Each block targets at most one enemy.
                                break;
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
    #endregion
}
