/*
 * Spawns numbered blocks onto board tiles, animates their moves and merges, tracks combo and fever
 * streaks, and fires blocks off the board as missiles row by row. MoveNMergeBlock is handed a
 * destination map and a merge map, and it starts one coroutine per moving block. Each coroutine
 * either settles its block on the destination tile or, for a merge, swaps the arriving blocks for
 * one new block. When no move records remain, blocks that no tile holds are returned to the pool.
 * Each coroutine then calls CheckMoveEnd, which spawns the turn's new blocks and posts the end
 * notification only once no active block is still moving. Shared state is the active list, the set
 * of created blocks, the in-flight move records and the combo counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


/// <summary>
/// Scene-wide singleton that owns every block's lifetime. Its blocks come from GameObjectPool and
/// go back to it, both through this class and through the coroutines it starts.
/// </summary>
public class BlockManager : SceneSingleton<BlockManager>
{
    [Header("- Info")]
    [SerializeField]
    int startBlockCount;

    [Header("- Parent")]
    [SerializeField]
    Transform gameObjectPoolParent;
    [SerializeField]
    Transform blockParent;

    [Header("- Prefab")]
    [SerializeField]
    Block blockPrefab;
    
	[SerializeField]
	float moveDuration = 0.1f;
    [SerializeField]
    public List<Block> activeBlockList = new List<Block>();
    /// <summary>
    /// Every block CreateBlock has handed out and RemoveUpnormalBlocks has not yet pruned. A
    /// tile-by-tile comparison against this set finds blocks that no tile holds.
    /// </summary>
    HashSet<Block> createdBlockHashSet = new HashSet<Block>();
    /// <summary>
    /// Move records still animating; the coroutine that empties this list triggers the orphan-block
    /// prune.
    /// </summary>
    List<BlockMoveData> animationObjectList = new List<BlockMoveData>();

    /// <summary>
    /// Number of consecutive MoveNMergeBlock calls whose largest merge value rose above the
    /// previous call's.
    /// </summary>
    int comboCount;
    BlockMoveData lastComboMoveData;
    /// <summary>
    /// Consecutive combo turns that reached the fever threshold; any other turn resets it to zero.
    /// </summary>
    int feverComboCount;

    /// <summary>
    /// Blocks spawned after each finished move, chosen in Set from the board size.
    /// </summary>
    int createBlockCountByTurn;

    /// <summary>
    /// Scratch buckets FireBlock fills by row and clears at the end of each volley; rows outside 0
    /// to 6 fall into no bucket.
    /// </summary>
    List<Block> y6List = new List<Block>();
    List<Block> y5List = new List<Block>();
    List<Block> y4List = new List<Block>();
    List<Block> y3List = new List<Block>();
    List<Block> y2List = new List<Block>();
    List<Block> y1List = new List<Block>();
    List<Block> y0List = new List<Block>();

    #region Override Base
    void Awake()
    {
        NotificationCenter notiCenter = NotificationCenter.Instance;

        if (notiCenter != null)
        {
            // Attack clicks fire missiles; a press start plays the charging effect on every block.
            notiCenter.AddObserver(On_AttackButton_OnClick, Message.AttackButton_OnClick);
            notiCenter.AddObserver(On_Input_PressStart, Message.Input_PressStart);
        }
    }
    #endregion

    void OnDestroy()
    {
        // Runs the singleton base teardown first, then unregisters the same two handlers Awake
        // added.
        base.OnDestroy();

        NotificationCenter notiCenter = NotificationCenter.Instance;
        if (notiCenter != null)
        {
            notiCenter.RemoveObserver(On_AttackButton_OnClick);
            notiCenter.RemoveObserver(On_Input_PressStart);
        }
    }

    public void Set()
    {
        // The tutorial places its own scripted start blocks instead of random ones.
        if( !TutorialManager.Instance.IsTutorial )
        {
            for (int i = 0; i < GameManager.Instance.rawStageData.startBlockCount; ++i)
            {
                CreateBlockToRandomTile();
            }
        }
        else 
        {
            TutorialManager.Instance.CreateStartBlocks();
        }

        Vector2 coord = GameManager.Instance.rawStageData.TileCoord;

        // The larger board side picks the spawn rate. For example, a 5x4 board gives 5 and so 2
        // blocks per turn, and a 7x7 board falls to the default of 1.
        switch((int)Mathf.Max(coord.x, coord.y) )
        {
            case 4:
                createBlockCountByTurn = 1;
                break;
            case 5:
                createBlockCountByTurn = 2;
                break;
            case 6:                
                createBlockCountByTurn = 3;
                break;
            default :
                createBlockCountByTurn = 1;
                break;
        }
    }

    #region Create Block

    void CreateInitBlock()
    {
        List<Vector2> blockCoordList = new List<Vector2>();

        // The integer overload of Random.Range excludes its upper bound, so the coordinates are
        // whole tile indices that match tileDict keys. Every start block here has the value 2.
        for (int i = 0; i < startBlockCount; ++i)
        {
            float x = UnityEngine.Random.Range(0, TileManager.Instance.TILE_COUNT_X);
            float y = UnityEngine.Random.Range(0, TileManager.Instance.TILE_COUNT_Y);
            Vector2 createCoord = new Vector2(x, y);

            // A duplicate coordinate does not count: i is stepped back and the draw repeats until
            // a free coordinate comes up.
            if (blockCoordList.Contains(createCoord))
            {
                i--;
                continue;
            }

            Tile currentTile = TileManager.Instance.tileDict[createCoord];
            Block block = CreateBlock(2);

            block.transform.localPosition = currentTile.transform.localPosition;
            currentTile.SetBlock(block);

            blockCoordList.Add(createCoord);
        }
    }

    Block CreateBlock(int blockNum)
    {
        // Common path for all block creation: the block is taken from the pool, registered as
        // active, parented under blockParent and shrunk to one tenth of its scale.
        Block block = GameObjectPool.Instantiate<Block>(blockPrefab.gameObject);
        block.Num = blockNum;
        activeBlockList.Add(block);

        Transform blockTransform = block.transform;
        blockTransform.SetParent(blockParent);
        blockTransform.localScale = Vector3.one * 0.1f;

        // A pooled block can be handed out again while it is already in the set; the check keeps
        // it as one entry.
        if (!createdBlockHashSet.Contains(block))
        {
            createdBlockHashSet.Add(block);
        }

        return block;
    }

    public void CreateBlockToRandomTile()
    {
        // When no empty tile remains, nothing is spawned and no error is raised.
        Tile targetTile = TileManager.Instance.GetRandomEmptyTile();

        if (targetTile != null)
        {
            int num = 0;
            float ratio = UnityEngine.Random.Range(0f, 1f);
            // Range(0f, 1f) can return either end. A roll of 0.7 or more, about 30%, gives a 4;
            // for example, 0.72 gives 4 and 0.5 gives 2.
            if (ratio >= 0.7f)
            {
                num = 4;
            }
            else
            {
                num = 2;
            }

            Block block = CreateBlock(num);
            block.transform.localPosition = targetTile.transform.localPosition;
            targetTile.SetBlock(block);
        }
    }

    public void CreateBlock(int blockNum, Tile targetTile)
    {
        // An occupied tile is skipped silently, so the call never overwrites an existing block.
        if (!targetTile.IsEmpty) return;

        Block block = CreateBlock(blockNum);
        block.transform.localPosition = targetTile.transform.localPosition;
        targetTile.SetBlock(block);
    }

    public void CreateBlock(int blockNum, float x, float y)
    {
        // Looks up the tile by coordinates and goes through the occupancy check above.
        Tile targetTile = TileManager.Instance.GetTile(x, y);
        CreateBlock(blockNum, targetTile);
    }
    #endregion

    #region Move Block
    
	/// <summary>
    /// 블럭들 한번에 움직이기
    /// </summary>
    /// <param name="dicDestinationLocations">Key is destination, Value is blocks will move destination tile</param>
    public void MoveNMergeBlock(Dictionary<Vector2, List<Block>> dicDestinationLocations, Dictionary<Vector2, int> mergeDataDict)
    {
        // Holds the record with the highest merge value this turn; on ties the earliest record is
        // kept. With no merges it stays the first record, with value -1.
        BlockMoveData maxData = null;

        // Observers hear of the move start before any coroutine begins.
        NotificationCenter.Instance.SendNotification(Message.BlockManager_BlockMoveStart);

        GameSceneSound.Instance.playSound(EGameSceneSound.BlockMoved);
        
        foreach (var locationDataPair in dicDestinationLocations)
        {
            Vector2 destCoord = locationDataPair.Key;
            List<Block> blockList = locationDataPair.Value;

            Tile destinationTile = TileManager.Instance.GetTile(destCoord);

            if (destinationTile == null)
            {
                Debug.LogError("Destination Coord is not valid!! => " + destCoord);
            }


            bool checkZombie = false;
            // The zombie flag is set only when exactly two blocks meet and their numbers have
            // opposite signs.
            if ( blockList.Count == 2 )
            {
                if ( blockList[0].Num < 0 && blockList[1].Num > 0 )
                {
                    checkZombie = true;
                }
                else if (blockList[0].Num > 0 && blockList[1].Num < 0)
                {
                    checkZombie = true;
                }
            }

            for (int i = 0; i < blockList.Count; ++i)
            {
                BlockMoveData blockMoveData = new BlockMoveData();
                blockMoveData.block = blockList[i];
                
                blockMoveData.startPos = blockList[i].transform.localPosition;
                blockMoveData.goalPos = destinationTile.transform.localPosition;

                blockMoveData.destCoord = destCoord;

                // 合體
                if (mergeDataDict.ContainsKey(destCoord))
                {
                    // Every block that arrives at a merge destination is destroyed. Only the first
                    // block carries the merged value, so exactly one new block spawns there, and
                    // the others carry -1.
                    blockMoveData.selfDestory = true;
                    if (i == 0)
                    {
                        blockMoveData.mergeValue = mergeDataDict[destCoord];
                    }
                    else
                    {
                        blockMoveData.mergeValue = -1;
                    }
                        
                }            
                else
                {
                    blockMoveData.selfDestory = false;
                    blockMoveData.mergeValue = -1;
                }

                blockMoveData.mergeWithZombie = checkZombie;

                // Each block animates on its own coroutine. Its record is added to
                // animationObjectList right after, so the list counts in-flight moves.
                StartCoroutine(BlockMoveNMergeCoroutine(blockMoveData));

                animationObjectList.Add(blockMoveData);


                if (maxData == null) maxData = blockMoveData;
                if (blockMoveData.mergeValue > maxData.mergeValue) maxData = blockMoveData;

            }
        }

        // On the first call the previous turn is set to this turn. The comparison below then
        // fails, and comboCount starts at 0.
        if (lastComboMoveData == null) lastComboMoveData = maxData;

        bool isNotLastTurn = false;

        // A combo needs the previous turn to have merged (value above 0) and this turn to merge
        // higher. For example, 8 then 16 increments comboCount, but 16 then 16 resets it to 0.
        if (lastComboMoveData.mergeValue > 0 && lastComboMoveData.mergeValue < maxData.mergeValue)
        {
            comboCount++;

            if (comboCount >= 1)
            {
                UIManager.Instance.Combo(comboCount, maxData.block.gameObject);
                        
                // The third or later consecutive rise outside fever states counts toward fever.
                // The fever sound escalates at counts 1, 2 and 3 or more.
                if (comboCount > 2 && 
                   GameManager.Instance.CurrentState != eGameState.FeverTime &&
                   GameManager.Instance.CurrentState != eGameState.FeverTimeProduction )
                {
                    isNotLastTurn = true;
                    feverComboCount++;
                    EffectManager.Instance.PlayFeverTime(feverComboCount);

                    if (feverComboCount == 1)
                    {
                        GameSceneSound.Instance.playSound(EGameSceneSound.Fever_01);
                    }

                    if (feverComboCount == 2)
                    {
                        GameSceneSound.Instance.playSound(EGameSceneSound.Fever_02);
                    }

                    if (feverComboCount >= 3)
                    {
                        GameSceneSound.Instance.playSound(EGameSceneSound.Fever_03);
                    }
                }
            }
        }
        else
        {
            comboCount = 0;
        }

        // Any turn that does not reach the fever threshold breaks the fever streak.
        if (!isNotLastTurn)
        {
            feverComboCount = 0;
        }


        // Becomes the baseline for the next call's combo comparison.
        lastComboMoveData = maxData;
    }
    void CheckMoveEnd()
    {
        for (int i = 0; i < activeBlockList.Count; ++i)
        {
            // Each move coroutine calls this method, so spawning waits until the last moving block
            // has settled.
            if (activeBlockList[i].moving) return;
        }

        bool isTutorial = TutorialManager.Instance.IsTutorial;
        if (isTutorial )
            TutorialManager.Instance.CreateBlock();
        else 
        {
            // Outside the tutorial, createBlockCountByTurn random blocks spawn, and any that find
            // no empty tile are skipped.
            for( int i = 0; i < createBlockCountByTurn; ++i )
            {
                CreateBlockToRandomTile();
            }
        }

        NotificationCenter.Instance.PostNotification(Message.BlockManager_AllBlockMoveEnded);
    }

    /// <summary>
    /// Computes the created set minus every block some tile currently holds. The remainder is
    /// dropped from tracking and returned to the pool.
    /// </summary>
    void RemoveUpnormalBlocks()
    {
        List<Tile> tileList  = TileManager.Instance.GetAllTiles();
        HashSet<Block> willDestoryBlock = new HashSet<Block>();

        // Copy it
        foreach (var block in createdBlockHashSet)
        {
            willDestoryBlock.Add(block);
        }

        // Find Existing Block
        foreach (var tile in tileList)
        {
            if (willDestoryBlock.Contains(tile.CurrentBlock))
            {
                willDestoryBlock.Remove(tile.CurrentBlock);
            }
        }

        // except existing block from origin set
        foreach (var block in willDestoryBlock)
        {
            createdBlockHashSet.Remove(block);
            GameObjectPool.Destroy(block.gameObject);
        }
    }
    #endregion

    void FireBlock()
    {
        // During fever a single missile launches from a random column on row 0, with a strength of
        // feverComboCount + 1. No blocks are removed.
        if (GameManager.Instance.CurrentState == eGameState.FeverTime)
        {
            // while fever time attack from first
            Tile tile = TileManager.Instance.GetTile(UnityEngine.Random.Range(0, TileManager.Instance.TILE_COUNT_X), 0);
            Vector3 tilePos = tile.transform.position;

            MissileManager.Instance.Fire(tilePos, feverComboCount + 1, 0.0f);

        }
        else 
        {
            NotificationCenter.Instance.SendNotification(Message.BlockManager_MissileFire_Start);

            // block missile make guided
            bool isGuided = GameManager.Instance.isBonusMissile;
            
            float missileFireDelayValue = 0.0f;
            float additionalDelay = 0.0f;
            bool checkSound = false;

            for (int i = 0; i < activeBlockList.Count; ++i)
            {
                Block block = activeBlockList[i];

                // whether it is swamp infect state
                if (block.IsSwampInfection) continue;

                // sort y group
                switch ((int)block.Location.y)
                {
                    case 0:
                        y0List.Add(block);
                        break;
                    case 1:
                        y1List.Add(block);
                        break;
                    case 2:
                        y2List.Add(block);
                        break;
                    case 3:
                        y3List.Add(block);
                        break;
                    case 4:
                        y4List.Add(block);
                        break;
                    case 5:
                        y5List.Add(block);
                        break;
                    case 6:
                        y6List.Add(block);
                        break;

                    default:
                        break;
                }
            }

            // Fire block from y6
            if (y6List.Count > 0)
            {
                if (checkSound) additionalDelay += 0.2f;
                checkSound = true;
            }

            for (int i = 0; i < y6List.Count; ++i)
            {
                Block block = y6List[i];

                if (isGuided)
                {
                    MissileManager.Instance.FireGuidedMissile(block);
                }
                else
                {
                    MissileManager.Instance.Fire(block, additionalDelay);
                }

                // The block's tile and object are cleared after the same delay its row was given,
                // whether or not its missile was guided.
                StartCoroutine(WaitNDestroyBlock(block, additionalDelay));
            }


            // Fire block from y5
            if (y5List.Count > 0)
            {
                if (checkSound) additionalDelay += 0.2f;
                checkSound = true;
            }
            for (int i = 0; i < y5List.Count; ++i)
            {
                Block block = y5List[i];

                if (isGuided)
                {
                    MissileManager.Instance.FireGuidedMissile(block);
                }
                else
                {
                    MissileManager.Instance.Fire(block, additionalDelay);
                }

                StartCoroutine(WaitNDestroyBlock(block, additionalDelay));
            }


            // Fire block from y4
            if (y4List.Count > 0)
            {
                if (checkSound) additionalDelay += 0.2f;
                checkSound = true;
            }
            for (int i = 0; i < y4List.Count; ++i)
            {
                Block block = y4List[i];

                if (isGuided)
                {
                    MissileManager.Instance.FireGuidedMissile(block);
                }
                else
                {
                    MissileManager.Instance.Fire(block, additionalDelay);
                }

                StartCoroutine(WaitNDestroyBlock(block, additionalDelay));
            }


            // Fire block from y3
            if (y3List.Count > 0)
            {
                if (checkSound) additionalDelay += 0.2f;
                checkSound = true;
            }
            for (int i = 0; i < y3List.Count; ++i)
            {
                Block block = y3List[i];

                if (isGuided)
                {
                    MissileManager.Instance.FireGuidedMissile(block);
                }
                else
                {
                    MissileManager.Instance.Fire(block, additionalDelay);
                }

                StartCoroutine(WaitNDestroyBlock(block, additionalDelay));
            }


            // Fire block from y2
            if (y2List.Count > 0)
            {
                if (checkSound) additionalDelay += 0.2f;
                checkSound = true;
            }
            for (int i = 0; i < y2List.Count; ++i)
            {
                Block block = y2List[i];

                if (isGuided)
                {
                    MissileManager.Instance.FireGuidedMissile(block);
                }
                else
                {
                    MissileManager.Instance.Fire(block, additionalDelay);
                }

                StartCoroutine(WaitNDestroyBlock(block, additionalDelay));
            }

            // Fire block from y1
            if (y1List.Count > 0)
            {
                if (checkSound) additionalDelay += 0.2f;
                checkSound = true;
            }
            for (int i = 0; i < y1List.Count; ++i)
            {
                Block block = y1List[i];

                if (isGuided)
                {
                    MissileManager.Instance.FireGuidedMissile(block);
                }
                else
                {
                    MissileManager.Instance.Fire(block, additionalDelay);
                }

                StartCoroutine(WaitNDestroyBlock(block, additionalDelay));
            }

            // Fire block from y0
            if (y0List.Count > 0)
            {
                if (checkSound) additionalDelay += 0.2f;
                checkSound = true;
            }
            for (int i = 0; i < y0List.Count; ++i)
            {
                Block block = y0List[i];

                if (isGuided)
                {
                    MissileManager.Instance.FireGuidedMissile(block);
                }
                else
                {
                    MissileManager.Instance.Fire(block, additionalDelay);
                }

                StartCoroutine(WaitNDestroyBlock(block, additionalDelay));
            }

            // The total equals the last row's delay and is sent to observers so they can wait for
            // the volley.
            missileFireDelayValue = Mathf.Max(missileFireDelayValue, additionalDelay);

            NotificationCenter.Instance.PostNotification(Message.BlockManager_MissileFire_End, missileFireDelayValue);

            // The buckets are shared fields, so they must be emptied or the next volley would fire
            // these blocks again.
            y0List.Clear();
            y1List.Clear();
            y2List.Clear();
            y3List.Clear();
            y4List.Clear();
            y5List.Clear();
            y6List.Clear();

        }
    }

    public void RemoveActiveBlock(Block block)
    {
        // Calling this for a block that is not in the list does nothing.
        if (activeBlockList.Contains(block) == true)
        {
            activeBlockList.Remove(block);
        }
    }

    public void Clear()
    {
        for (int i = 0; i < activeBlockList.Count; ++i)
        {
            Block block = activeBlockList[i];
            GameObjectPool.Destroy(block.gameObject);
        }

        // After the active blocks return to the pool, the combo baseline is dropped so the next
        // turn restarts the comparison. The prune then returns any remaining created blocks that
        // no tile holds.
        activeBlockList.Clear();
        lastComboMoveData = null;
        RemoveUpnormalBlocks();
    }
    
    void PlayBlockMissileChargingEffect()
    {
        for (int i = 0; i < activeBlockList.Count; ++i)
        {
            // Each active block gets the charging effect with the same 0.4 argument.
            EffectManager.Instance.PlayBlockMissileChargingEffect(activeBlockList[i], 0.4f);
        }
    }
    #region Coroutine Methods

    IEnumerator BlockMoveNMergeCoroutine(BlockMoveData blockMoveData)
    {
        blockMoveData.block.transform.DOLocalMove(new Vector3(blockMoveData.goalPos.x, blockMoveData.goalPos.y), moveDuration, false)
            .SetEase(Ease.OutCubic).SetAutoKill(true).Play();

        Tile targetTile = TileManager.Instance.GetTile(blockMoveData.destCoord);
        // The destination is marked as about to be filled, and the block is flagged as moving,
        // which holds CheckMoveEnd back until it settles.
        targetTile.IsWillBeSetBlock = true;
        blockMoveData.block.moving = true;

        yield return new WaitForSeconds(moveDuration);

        // A merging block leaves the active list and goes back to the pool once its slide has
        // finished.
        if (blockMoveData.selfDestory)
        {
            RemoveActiveBlock(blockMoveData.block);
            GameObjectPool.Destroy(blockMoveData.block.gameObject);
        }

        // Only the record that carries the merged value spawns the new block; its moving flag is
        // cleared so CheckMoveEnd can proceed.
        if (blockMoveData.mergeValue != -1)
        {
            Block newBlock = CreateBlock(blockMoveData.mergeValue);
           
            targetTile = TileManager.Instance.GetTile(blockMoveData.destCoord);
            newBlock.transform.localPosition = targetTile.transform.localPosition;
            targetTile.SetBlock(newBlock);
            newBlock.moving = false;
        }
        else if (!blockMoveData.selfDestory)
        {
            // A plain move snaps the block onto the tile's exact position, so tween drift is
            // removed before the tile takes ownership of the block.
            targetTile = TileManager.Instance.GetTile(blockMoveData.destCoord);
            blockMoveData.block.transform.localPosition = targetTile.transform.localPosition;
            targetTile.SetBlock(blockMoveData.block);
            blockMoveData.block.moving = false;
        }

        if (animationObjectList.Contains(blockMoveData))
        {
            animationObjectList.Remove(blockMoveData);
        }

        // The coroutine that removes the last move record prunes blocks no longer held by a tile
        // before the end-of-move check.
        if (animationObjectList.Count == 0)
        {
            RemoveUpnormalBlocks();
        }

        CheckMoveEnd();
    }

    IEnumerator WaitNDestroyBlock(Block block, float delay)
    {
        yield return new WaitForSeconds(delay);

        // The block's current Location locates its tile, which is emptied before the block leaves
        // the active list and the pool takes it back. The fire sound plays once per block.
        Tile tile = TileManager.Instance.GetTile(block.Location);
        tile.MakeEmpty();
        RemoveActiveBlock(block);
        GameSceneSound.Instance.playSound(EGameSceneSound.MissileFire);
        GameObjectPool.Destroy(block.gameObject);
    }

    #endregion

    #region Observer

    void On_AttackButton_OnClick(Notification notification)
    {
        // Missiles fire during fever or while the attack count is positive; otherwise the click is
        // ignored.
        if (GameManager.Instance.CurrentState == eGameState.FeverTime || GameManager.Instance.Attack_Count > 0)
        {
            FireBlock();
        }
    }

    void On_GameManager_NextTurn(Notification notification)
    {
        // Spawns exactly one random block, regardless of createBlockCountByTurn.
        CreateBlockToRandomTile();
    }

    void On_Block_Disable(Notification notification)
    {
        // The notification must carry the block under the "block" key; a null value is ignored.
        Block block = (Block)notification.userInfo["block"];

        if (block != null)
        {
            if (activeBlockList.Contains(block) == true)
            {
                activeBlockList.Remove(block);
            }
        }
    }

    void On_Input_PressStart(Notification notification)
    {
        PlayBlockMissileChargingEffect();
    }
    #endregion
}
