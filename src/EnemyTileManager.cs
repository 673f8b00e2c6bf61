/*
 * Builds the tile grid cores that enemies stand on and tracks the current one. Set reads the
 * stage's wave list and column count and creates one core at the parent's origin, which becomes
 * curCore. It then scales every core so wider grids fit: 4 columns 1.0, 5 columns 0.8, 6 columns
 * 0.65, 7 columns 0.57, other counts unchanged. CreateCores instead builds one core per wave,
 * stacked 3220 units apart and linked through preCore and nextCore. Clear destroys every core and
 * empties the list and the dictionary.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public class EnemyTileManager : SceneSingleton< EnemyTileManager > {

    public EnemyTile enemyTilePrefab;
    /// <summary>
    /// Overwritten by Set with the stage's tileCountX.
    /// </summary>
    public int ENEMY_COUNT_X = 4;
    public const int ENEMY_COUNT_Y = 50;

    public const int ENEMY_SIZE_X = 132;
    public const int ENEMY_SIZE_Y = 60;

    public const int ENEMY_GAP_X = 3;
    public const int ENEMY_GAP_Y = 2;
    
    [SerializeField]
    Transform coreParent;

    //============================================================
    public EnemyTileManagerCore  preCore;
    public EnemyTileManagerCore  curCore;
    [Header( "- Core" )]
    public List< EnemyTileManagerCore >     coreList        = new List< EnemyTileManagerCore >();
    public Dictionary< int, EnemyTileManagerCore >  coreDict = new Dictionary<int, EnemyTileManagerCore>();

    int curCoreIndex;
    float plusY;
    List< WaveData > waveList = new List<WaveData>();

    //============================================================

    void Awake()
    {
        var notificationCenter = SceneSingleton< NotificationCenter >.Instance;

        if( notificationCenter != null )
        {
            notificationCenter.AddObserver( On_GameManager_NextWave, Message.GameManager_NextWave );
        }
    }

    //============================================================
    //
    //  Set
    //
    public void Set()
    {
        //SetData
        var stageIndex  = UserDataManager.Instance.CurStageIndex;
        // Within this class, waveList feeds CreateCores; Set builds its single core through
        // CreateCore.
        waveList        = Singleton< GameDataManager >.Instance.GetWaveDataListByStageIndex( stageIndex );

        // Assigned before CreateCore and before the scale switch, which reads it.
        ENEMY_COUNT_X = SceneSingleton<GameManager>.Instance.rawStageData.tileCountX;

        CreateCore();


        switch (ENEMY_COUNT_X)
        {
            case 4:
                for (int i = 0; i < coreList.Count; i++)
                {
                    coreList[i].transform.localScale = Vector3.one * 1;
                } 
                break;
            case 5:
                for (int i = 0; i < coreList.Count; i++)
                {
                    coreList[i].transform.localScale = Vector3.one * 0.8f;
                }
                break;
            case 6:
                for (int i = 0; i < coreList.Count; i++)
                {
                    coreList[i].transform.localScale = Vector3.one * 0.65f;
                }
                break;
            case 7:
                for (int i = 0; i < coreList.Count; i++)
                {
                    coreList[i].transform.localScale = Vector3.one * 0.57f;
                }
                break;
            default:
                break;
        }

    }

    //============================================================

    void CreateCores()
    {
        plusY = 3220;

        for( int i = 0; i < waveList.Count; i++ )
        {
            //SetData
            StringEditorGH.AppendFormat( "Wave {0}", i + 1 );
            var obj     = new GameObject( StringEditorGH.GetString() );
            var core    = obj.AddComponent< EnemyTileManagerCore >();
            
            core.wave       = i;
            core.Set( waveList[ i ] );

            //Place
            core.transform.SetParent( coreParent );
            core.transform.localScale    = Vector3.one;
            // Wave i sits at y = 3220 * i; for example, the third wave (i = 2) sits at 6440.
            core.transform.localPosition = new Vector3( 0, plusY * i );

            //Add List
            coreList.Add( core );
            coreDict.Add( i, core );
        }

        for( int i = 0; i < coreList.Count; i++ )
        {
            var core = coreList[ i ];

            if( i > 0 )
                core.preCore = coreList[ i - 1 ];

            // The first core has no preCore and the last has no nextCore.
            if( coreList.Count - 1 > i )
                core.nextCore = coreList[ i + 1 ];
        }

        if( coreList.Count > 0 )
        {
            curCore = coreList[ 0 ];
        }
    }

    void CreateCore()
    {
        //SetData
        StringEditorGH.AppendFormat("EnemyTileManagerCore");
        var obj     = new GameObject(StringEditorGH.GetString());
        var core    = obj.AddComponent<EnemyTileManagerCore>();

        // With wave 0, this core is coreList[0], which matches EnemyManagerCore lookups through
        // coreList[wave] for wave 0.
        core.wave = 0;
        core.Set();

        //Place
        core.transform.SetParent(coreParent);
        core.transform.localScale = Vector3.one;
        core.transform.localPosition = new Vector3(0, 0);

        //Add List
        coreList.Add(core);

        curCore = core;
    }

    void NextWave()
    {
    }

    void RemoveCore()
    {
        // preCore must be assigned before this is called.
        Destroy( preCore.gameObject );
    }

    public void Clear()
    {
        // Each core is destroyed through its GameObject. The list and the dictionary are then
        // emptied so a later Set starts with no cores.
        for ( int i = 0; i < coreList.Count; i++ )
        {
            Destroy( coreList[ i ].gameObject );
        }

        coreList.Clear();
        coreDict.Clear();

        curCoreIndex = 0;
    }

    //============================================================

    void On_GameManager_NextWave( Notification notification )
    {
        NextWave();
    }

}
