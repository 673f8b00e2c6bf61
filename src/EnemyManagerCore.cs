/*
 * Spawns enemies onto the enemy tile grid and runs their advance each turn. Set(WaveData) spawns
 * from a wave's location-to-index map, while Set() spawns either a fixed practice enemy or the
 * stage's enemy list. Every spawn path takes an Enemy from the object pool, adds it to enemyList,
 * links it with its tile and parents it here at the tile's local position. EnemyAttack starts a
 * coroutine that plays the move animations and, when preCore is null, moves enemies down a row,
 * with side movers resolved after straight movers so they can avoid cells already claimed. It then
 * applies Move, Teleport or ValueUp tile effects, waits, and posts EnemyManager_EnemyAttack_End;
 * willMoveLocations carries the claimed cells through one turn and is cleared at its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemyManagerCore : MonoBehaviour {

    [SerializeField]
    private WaveData       waveData;

    /// <summary>
    /// Enemies spawned by this core, in spawn order; the attack coroutine walks it by index and
    /// RemoveEnemy takes entries out.
    /// </summary>
    public List< Enemy >  enemyList = new List<Enemy>();

    /// <summary>
    /// Copied onto mWave by the old spawn path and used as the index into EnemyTileManager.coreList
    /// during the attack turn.
    /// </summary>
    public int            wave;

    public EnemyManagerCore nextCore;
    /// <summary>
    /// A null preCore is what lets the downward pass of AttackCoroutine run.
    /// </summary>
    public EnemyManagerCore preCore;

    /// <summary>
    /// Locations already claimed during this turn. Straight movers add every tile in their TileArr
    /// after moving, and each side mover adds its chosen tile. Later side movers read it to avoid
    /// those cells.
    /// </summary>
    List< Vector2 >       willMoveLocations = new List<Vector2>();

    /// <summary>
    /// Cached yield instructions reused every turn. Their lengths cover the tweens they wait for:
    /// 0.3s matches the DOLocalMove in EnemyMove, and 2.0s covers the teleport's 1.5s shrink plus
    /// its 0.5s regrow. 0.5s matches the value-up punch.
    /// </summary>
    WaitForSeconds        waitEnemyMove;
    WaitForSeconds        waitEnemyTeleport;
    WaitForSeconds        waitEnemyValueUp;

    //============================================================

    void Awake()
    {
        waitEnemyMove = new WaitForSeconds(0.3f);

        waitEnemyTeleport = new WaitForSeconds(2.0f);
        waitEnemyValueUp = new WaitForSeconds(0.5f);
        
    }

    //============================================================
    //
    // Enemy Make
    //
    //============================================================
    /// <summary>
    /// old 스테이지 적 배치,생성
    /// </summary>
    /// <param name="_waveData"></param>
    public void Set( WaveData _waveData )
    {
        // Stored before spawning because OldCreateEnemy reads waveData.
        waveData = _waveData;
        OldCreateEnemy();
    }

    //============================================================


    //============================================================
    /// <summary>
    /// new 스테이지(generator) 적 배치,생성
    /// </summary>
    public void Set()
    {
        NewCreateEnemy();
    }

    //============================================================
    /// <summary>
    /// old 스테이지 적 생성
    /// </summary>
    void OldCreateEnemy()
    {
        // Keys are grid locations and values are enemy data indexes.
        var enemyIndexDict = waveData.GetEnemyIndexByLocationDict();
        var dict_enemyTiles = SceneSingleton<EnemyTileManager>.Instance.curCore.enemyTileDict;


        var enumerator = enemyIndexDict.GetEnumerator();
        while( enumerator.MoveNext() )
        {
            var cur_Pair = enumerator.Current;
            var location = cur_Pair.Key;
            var enemyIndex = cur_Pair.Value;

            // An enemy whose location has no tile in the current tile core is still pooled and
            // listed, but it gets no tile, parent or position.
            if( enemyIndex == -1 ) // 값이 없는 경우는 넘어감
                continue;

            var enemyData = Singleton<GameDataManager>.Instance.GetEnemyData( enemyIndex );

            var enemyPrefab = SceneSingleton<EnemyManager>.Instance.GetPrefabByName( enemyData.Prefab );
            var enemy = GameObjectPool.Instantiate< Enemy >( enemyPrefab );
            enemy.Set( enemyData );

            // Records the wave core that spawned the enemy.
            enemy.mWave = wave;
            enemyList.Add( enemy );

            if( dict_enemyTiles.ContainsKey( location ) )
            {
                var tile = dict_enemyTiles[ location ];
                tile.SetEnemy( enemy );
                enemy.SetTile( tile );


                var enemy_transform = enemy.transform;
                enemy_transform.SetParent( transform );
                enemy_transform.localScale = Vector3.one;
                enemy_transform.localPosition = tile.transform.localPosition;
            }
        }
    }
    //============================================================
    /// <summary>
    /// new 스테이지(generator) 적 생성
    /// </summary>
    void NewCreateEnemy()
    {
        //예제 스테이지 예외
        if (SceneSingleton<GameManager>.Instance.CurrentGameMode == eGameMode.PracticeMode)
        {
            // Practice mode spawns one enemy at grid cell (1, 5). The tutorial stage index picks
            // its enemy data index: 10003 gives 46 and 10000 gives 47. Index 10 is used for any
            // other tutorial stage and for practice outside the tutorial.
            if (SceneSingleton<TutorialManager>.Instance.IsTutorial)
            {
                //예제2
                if (SceneSingleton<GameManager>.Instance.rawStageData.index == 10003)
                {
                    CreateEnemy(1, 5, 46);
                }
                //예제3
                else if (SceneSingleton<GameManager>.Instance.rawStageData.index == 10000)
                {
                    CreateEnemy(1, 5, 47);
                }
                else
                {
                    CreateEnemy(1, 5, 10);
                } 
            }
            else
            {
                CreateEnemy(1, 5, 10);
            }
        }

        //전의 생성방식
        if (SceneSingleton<GameManager>.Instance.CurrentGameMode != eGameMode.PracticeMode)
        {
            // Every other mode spawns from the stage data's enemy list, with mWave fixed at 0.
            var stageData = SceneSingleton<GameManager>.Instance.rawStageData;
            var dict_enemyTiles = SceneSingleton<EnemyTileManager>.Instance.curCore.enemyTileDict;
            var enemyData = stageData.enemyList;

            for (int i = 0; i < enemyData.Count; i++)
            {
                var cur_enemyData = enemyData[i];
                var location = cur_enemyData.location;
                var enemyIndex = cur_enemyData.enemy;

                var enemyData_ = Singleton<GameDataManager>.Instance.GetEnemyData(enemyIndex);

                var enemyPrefab = SceneSingleton<EnemyManager>.Instance.GetPrefabByName(enemyData_.Prefab);
                var enemy = GameObjectPool.Instantiate<Enemy>(enemyPrefab);
                enemy.Set(enemyData_);

                enemy.mWave = 0;
                enemyList.Add(enemy);

                // An enemy spans Count_Of_Tile_Occupying tiles to the right of its location. The
                // first one records it on every covered tile (SetEnemy), places the transform and
                // becomes the enemy's tile.
                for (int j = 0; j < enemy.Enemy_Data.Count_Of_Tile_Occupying; j++)
                {
                    Vector2 another_location = new Vector2(location.x + j, location.y);

                    if (dict_enemyTiles.ContainsKey(another_location))
                    {
                        var tile = dict_enemyTiles[another_location];

                        // Only the origin cell (j == 0) places the enemy. If that cell has no
                        // tile, the enemy stays in enemyList without a tile or position.
                        if (j == 0)
                        {
                            tile.SetEnemy(enemy);

                            var enemy_transform = enemy.transform;
                            enemy_transform.SetParent(transform);
                            enemy_transform.localScale = Vector3.one;
                            enemy_transform.localPosition = tile.transform.localPosition;

                            enemy.SetTile(tile);
                        }
                    }
                }
            }
        }
    }

    //============================================================

    public Enemy CreateEnemy( float x, float y, int enemyIndex )
    {
        // Resolves grid cell (x, y) in the current tile core and delegates. The tile must exist,
        // because the overload below dereferences it.
        var addTile = SceneSingleton< EnemyTileManager >.Instance.curCore.GetEnemyTile( new Vector2( x, y ) );

        return CreateEnemy( addTile, enemyIndex );
    }

    //============================================================


    public Enemy CreateEnemy( EnemyTile enemyTile, int enemyIndex )
    {
        // Runs the same spawn steps for a given tile: a pooled enemy with mWave 0 is added to
        // enemyList, set on the tile and parented here at the tile's local position, then
        // returned.
        var enemyData       = Singleton< GameDataManager >.Instance.GetEnemyData( enemyIndex );
        var enemyPrefab     = SceneSingleton< EnemyManager >.Instance.GetPrefabByName( enemyData.Prefab );
        var enemy           = GameObjectPool.Instantiate< Enemy >( enemyPrefab );
        var tile            = enemyTile;

        enemy.Set( enemyData );
        enemy.mWave = 0;
                
        enemyList.Add( enemy );
        tile.SetEnemy( enemy );
                
        enemy.SetTile( tile );


        var enemy_transform = enemy.transform;
        enemy_transform.SetParent( transform );
        enemy_transform.localScale      = Vector3.one;
        enemy_transform.localPosition   = tile.transform.localPosition;

        return enemy;
    }

    //============================================================

    //============================================================
    //
    // Enemy Attack
    // 

    /// <summary>
    /// enemy를 지우기
    /// </summary>
    public void RemoveEnemy( Enemy enemy )
    {
        // An enemy that is not in enemyList is ignored.
        if( enemyList.Contains( enemy ) )
        {
            enemyList.Remove( enemy );
        }
    }

    //============================================================
    /// <summary>
    /// target시점에서의 Enemy 체크, 게임오버 체크
    /// </summary>
    /// <returns>
    /// return true : gameOver, false : not
    /// </returns>
    public bool EnemyNCheckGameOver()
    {

        // The first enemy whose current tile has no bottom neighbour triggers GameOver(LineOver)
        // and returns true. An empty list returns false.
        for( int i = 0; i < enemyList.Count; i++ )
        {
            var cur_enemy = enemyList[ i ];
            var currentTile = SceneSingleton< EnemyTileManager >.Instance.curCore.GetEnemyTile( cur_enemy.location );

            if( currentTile.aroundBottomTile == null )
            {
                SceneSingleton< GameManager >.Instance.GameOver( FailType.LineOver );
                return true;
            }
        }

        return false;
    }

    //============================================================
    /// <summary>
    /// Enemy의 행동
    /// </summary>
    public void EnemyAttack()
    {
        // Returns at once. The turn finishes asynchronously and reports its end through the
        // EnemyManager_EnemyAttack_End notification.
        StartCoroutine( AttackCoroutine() );
    }
    

    //============================================================

    void EnemyMove( EnemyTile orgTile, Enemy enemy, EnemyTile targetTile )
    {
        // When a multi-tile enemy is moved from one of its non-anchor tiles, the target is shifted
        // by that tile's offset from the anchor TileArr[0], so the anchor lands in the matching
        // place. Example: anchor (2,7), orgTile (3,7) and targetTile (3,6) give an offset of (1,0)
        // and a new target of (2,6).
        if( enemy.Enemy_Data.Count_Of_Tile_Occupying > 1 && orgTile != enemy.TileArr[ 0 ] )
        {
            var dif_v2 = orgTile.location - enemy.TileArr[ 0 ].location;

            var target_x = targetTile.location.x - dif_v2.x;
            var target_y = targetTile.location.y - dif_v2.y;
            var target_location = new Vector2( target_x, target_y );

            targetTile = SceneSingleton<EnemyTileManager>.Instance.curCore.GetEnemyTile( target_location );
        }

        // The old tile is emptied before the new one is claimed. The logical move is immediate,
        // and the tween below only brings the visuals up to date.
        enemy.CurrentTile.MakeEmpty( enemy );
        targetTile.SetEnemy( enemy );

        enemy.SetTile( targetTile );
        
        enemy.transform.DOLocalMove( targetTile.transform.localPosition, 0.3f ).SetEase( Ease.InOutSine ).SetAutoKill( true ).Play();

    }

    //============================================================

    void EnemyTeleport( EnemyTile orgTile, Enemy enemy, EnemyTile targetTile )
    {
        // The enemy is relocated logically at once; the sequence that follows is visual only.
        enemy.CurrentTile.MakeEmpty( enemy );
        
        for( int i = 0; i < enemy.Enemy_Data.Count_Of_Tile_Occupying; i++ )
        {
            Vector2 another_location = new Vector2( targetTile.location.x + i, targetTile.location.y );
            var tile = SceneSingleton< EnemyTileManager >.Instance.curCore.GetEnemyTile( another_location );
        }

        targetTile.SetEnemy( enemy );
        enemy.SetTile( targetTile );

        // Saved so the shrink callback can restore Root's offset after DOMove has shifted it.
        var rootOrgLocalPos = enemy.Root.localPosition;

        // Root spins three full turns over 1.5s while it moves to orgTile's position and shrinks
        // to zero. When the shrink completes, the enemy jumps to targetTile and Root's rotation
        // and offset are reset. A 0.5s regrow follows, for 2.0s in total.
        Sequence seq            = DOTween.Sequence();

        seq.Append
        (
            enemy.Root.DORotate( new Vector3( 0, 0, 360 ), 0.5f, RotateMode.FastBeyond360 ).SetLoops( 3, LoopType.Incremental ).SetEase( Ease.Linear )
        ).Join
        (
            enemy.Root.DOMove( orgTile.transform.position, 0.5f )
        ).Join
        (
            enemy.Root.DOScale( 0.0f, 1.5f ).SetEase( Ease.OutCirc ).OnComplete
            (
                () =>
                {
                    enemy.transform.position    = targetTile.transform.position;
                    enemy.Root.rotation         = Quaternion.identity;
                    enemy.Root.localPosition    = rootOrgLocalPos;
                }
            )
        );
                
        seq.Append
        (
            enemy.Root.DOScale( 1, 0.5f ).SetEase( Ease.OutSine )
        ).OnComplete
        (
            () =>
            {
                // Once the enemy has reappeared, both the source and the destination tile are set
                // back to Normal with value 0.
                orgTile.SetTileType( EnemyTile.TileType.Normal, 0 );
                targetTile.SetTileType( EnemyTile.TileType.Normal, 0 );
            }
        );
    }

    //============================================================

    void EnemyValueUp( Enemy enemy, EnemyTile tile )
    {
        // The tile value picks the upgrade step: 4 gives 2, 8 gives 3, 16 gives 4, and any other
        // value gives 1. Utility.UpgradeValue applies that step to the enemy's current value.
        int upgradeIndex  = 1;

        if( tile.value == 4 )
        {
            upgradeIndex = 2;
        }
        else if( tile.value == 8 )
        {
            upgradeIndex = 3;
        }
        else if( tile.value == 16 )
        {
            upgradeIndex = 4;
        }

        enemy.Value = Utility.UpgradeValue( enemy.Value, upgradeIndex );

        Sequence seq = DOTween.Sequence();

        // The 0.5s punch matches waitEnemyValueUp.
        seq.Append
        (
            enemy.Root.DOPunchScale( Vector3.one * 0.1f, 0.5f, 10, 1 ).SetEase( Ease.OutSine )
        );

        seq.Play();
        
    }

    //============================================================

    IEnumerator AttackCoroutine()
    {
        // Every enemy starts its move animation first, and the 0.4s wait lets the animations play
        // before tiles change.
        for ( int i = 0; i < enemyList.Count; i++ )
        {
            var enemy = enemyList[ i ];

            enemy.MoveAnimtion();
        }

        yield return new WaitForSeconds( 0.4f ); //애니메이션 시간 체크

        GameSceneSound.Instance.playSound( EGameSceneSound.Enemy_Down );

        // 좌, 우 이동하는 애들이 옆으로 도망갈곳이 있는지 없는지 체크하여 움직일 방향을 나중에 정해주기 위한 리스트
        var sideMoveEnemys = new List< Enemy >();

        // When preCore is not null, sideMoveEnemys stays empty and the turn goes straight to tile
        // effects.
        if( preCore == null )
        {
            for ( int i = 0; i < enemyList.Count; i++ )
            {
                var enemy           = enemyList[ i ];
                // Tiles come from coreList[wave], so wave must be a valid index into that list.
                var currentTile     = SceneSingleton< EnemyTileManager >.Instance.coreList[ wave ].GetEnemyTile( enemy.location );

                //이벤트 체크
                enemy.CheckAction();
                
                // This stops the coroutine before anything is moved for this enemy and before the
                // end notification is posted.
                if( currentTile.aroundBottomTile == null )
                {
                    SceneSingleton< GameManager >.Instance.GameOver( FailType.LineOver );
                    yield break;
                } 


                //좌, 우 체크
                if( enemy.isMoveSide )
                {
                    sideMoveEnemys.Add( enemy );
                }
                //아래 방향 이동 체크
                else
                {
                    // A straight mover claims its cells at once, so side movers later treat them
                    // as taken.
                    var nextTile = currentTile.aroundBottomTile;
                    EnemyMove( currentTile, enemy, nextTile );


                    //이동 방향 체크용
                    for ( int tileIndex = 0; tileIndex < enemy.TileArr.Length; tileIndex++ )
                    {
                        willMoveLocations.Add( enemy.TileArr[ tileIndex ].location );
                    }
                }
            }
        }

        // 좌, 우 움직일 애들 처리
        for ( int i = 0; i < sideMoveEnemys.Count; i++ )
        {
            // A diagonal cell counts as taken if a mover has already claimed it, or if the enemy
            // beside this one on that side is itself a side mover. With both diagonals free, one
            // is picked at random. With one free, that one is taken; with none, the enemy moves
            // straight down. Example: left claimed and right free moves the enemy down-right.
            var enemy               = sideMoveEnemys[ i ];
            var currentTile         = SceneSingleton< EnemyTileManager >.Instance.coreList[ wave ].GetEnemyTile( enemy.location );
            var currentAroundLeft   = currentTile.aroundLeftTile;
            var currentAroundRight  = currentTile.aroundRightTile;

            // Safe to dereference because an enemy with no bottom tile would have ended the
            // coroutine before being queued.
            var bottomTile          = currentTile.aroundBottomTile;
            
            var bottomAroundLeft    = bottomTile.aroundLeftTile;
            var bottomAroundRight   = bottomTile.aroundRightTile;

            //사이드 블락이 없어서 아래 블락으로 움직여야 되는 블락이 있는지 체크
            bool hasWillBottomLeft  = false;
            bool hasWillBottomRight = false;

            if( bottomAroundLeft != null )
            {
                hasWillBottomLeft = willMoveLocations.Contains( bottomAroundLeft.location );

                //현재 사이드 블락이 있고 그 블락이 갈 곳이 있다면
                if( currentAroundLeft != null && !currentAroundLeft.IsEmpty && currentAroundLeft.CurrentEnemy.isMoveSide )
                {
                    hasWillBottomLeft = true;
                }
            }

            if( bottomAroundRight != null )
            {
                hasWillBottomRight = willMoveLocations.Contains( bottomAroundRight.location );

                //현재 사이드 블락이 있고 그 블락이 갈 곳이 있다면
                if( currentAroundRight != null && !currentAroundRight.IsEmpty && currentAroundRight.CurrentEnemy.isMoveSide )
                {
                    hasWillBottomRight = true;
                }
            }
            

            // When neither bottom diagonal exists, the enemy does not move this turn.
            if( bottomAroundLeft != null && bottomAroundRight != null )
            {
                if( !hasWillBottomLeft && !hasWillBottomRight )
                {
                    // The integer overload excludes the upper bound, so this yields 0 or 1.
                    var selectRandom = Random.Range( 0, 2 );
                    if( selectRandom == 0 )
                    {
                        EnemyMove( currentTile, enemy, bottomAroundLeft );
                        willMoveLocations.Add( bottomAroundLeft.location );
                    }
                    else if( selectRandom == 1 )
                    {
                        EnemyMove( currentTile, enemy, bottomAroundRight );
                        willMoveLocations.Add( bottomAroundRight.location );
                    }
                }
                else if( !hasWillBottomLeft && hasWillBottomRight )
                {
                    EnemyMove( currentTile, enemy, bottomAroundLeft );
                    willMoveLocations.Add( bottomAroundLeft.location );
                }
                else if( hasWillBottomLeft && !hasWillBottomRight )
                {
                    EnemyMove( currentTile, enemy, bottomAroundRight );
                    willMoveLocations.Add( bottomAroundRight.location );
                }
                else
                {
                    EnemyMove( currentTile, enemy, bottomTile );
                    willMoveLocations.Add( bottomTile.location );
                }
            }
            else if( bottomAroundLeft != null && bottomAroundRight == null )
            {
                if( hasWillBottomLeft )
                {
                    EnemyMove( currentTile, enemy, bottomTile );
                    willMoveLocations.Add( bottomTile.location );
                }
                else
                {
                    EnemyMove( currentTile, enemy, bottomAroundLeft );
                    willMoveLocations.Add( bottomAroundLeft.location );
                }
            }
            else if( bottomAroundLeft == null && bottomAroundRight != null )
            {
                if( hasWillBottomRight )
                {
                    EnemyMove( currentTile, enemy, bottomTile );
                    willMoveLocations.Add( bottomTile.location );
                }
                else
                {
                    EnemyMove( currentTile, enemy, bottomAroundRight );
                    willMoveLocations.Add( bottomAroundRight.location );
                }
            }
        }

        // Lets the move tweens finish before TileArr is scanned for special tiles.
        yield return waitEnemyMove;

        // These flags pick the wait below: set once any enemy hits a special tile. Each enemy
        // takes the effect of its own first special tile only.
        bool isMove         = false;
        bool isTeleport     = false;
        bool isValueUp      = false;

        for ( int i = 0; i < enemyList.Count; i++ )
        {
            var enemy = enemyList[ i ];

            // 타일 처리
            var tileArr = enemy.TileArr;
            for ( int tileIndex = 0; tileIndex < tileArr.Length; tileIndex++ )
            {
                var tile = tileArr[ tileIndex ];

                if( tile == null )  // 다중 타일의 경우 null처리
                    continue;

                switch( tile.Current_Type )
                {
                    case EnemyTile.TileType.Normal:

                        break;

                    case EnemyTile.TileType.Move:    // 이동
                                 
                        isMove = true;
                        // The special tile is passed as orgTile so EnemyMove can shift the target
                        // for a multi-tile enemy.
                        EnemyMove( tile, enemy, tile.targetTile );
                        tile.PlayMoveTileAnimation();

                        break;

                    case EnemyTile.TileType.Teleport:
                        
                        isTeleport = true;
                        EnemyTeleport( tile, enemy, tile.targetTile );

                        break;

                    case EnemyTile.TileType.ValueUp:

                        isValueUp = true;
                        EnemyValueUp( enemy, tile );
                        tile.PlayValueUpTileAnimation();

                        break;
                }

                if( tile.Current_Type != EnemyTile.TileType.Normal )
                {
                    break;
                }
            }
        }

        // One wait is chosen by priority: teleport 2.0s, then move 0.3s, then value-up 0.5s. When
        // move and value-up both occur, only the 0.3s wait runs.
        if( isTeleport )
        {
            yield return waitEnemyTeleport;
        }
        else if( isMove )
        {
            yield return waitEnemyMove;
        }
        else if( isValueUp )
        {
            yield return waitEnemyValueUp;
        }

        // EnemySkillManager observes this message to start any queued enemy skills.
        SceneSingleton< NotificationCenter >.Instance.PostNotification( Message.EnemyManager_EnemyAttack_End, 0.05f );

        // Cleared last so the next turn starts with no cells claimed.
        willMoveLocations.Clear();
    }

}
