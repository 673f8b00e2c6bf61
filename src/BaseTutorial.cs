/*
 * A base tutorial that leaves play unrestricted: it fills five random tiles at the start, adds one
 * random block per turn, and allows every move and missile. Subclasses override these hooks to
 * script play.
 */
using UnityEngine;

public class BaseTutorial : BaseObject
{
    public virtual void CreateStartBlocks()
    {
        var blockMgr = SceneSingleton<BlockManager>.Instance;
        blockMgr.CreateBlockToRandomTile();
        blockMgr.CreateBlockToRandomTile();
        blockMgr.CreateBlockToRandomTile();
        blockMgr.CreateBlockToRandomTile();
        blockMgr.CreateBlockToRandomTile();
    }

    public virtual void CreateBlock()
    {
        var blockMgr = SceneSingleton<BlockManager>.Instance;
        blockMgr.CreateBlockToRandomTile();
    }
    
    /// <summary>
    /// Returning true for every direction means a non-scripted tutorial never blocks a swipe.
    /// </summary>
    public virtual bool CanMoveBlock(MoveDirection direction)
    {
        return true;
    }

    public virtual void Image_OnClick_Ok()
    {
    }

    public virtual bool CanFireMissile()
    {
        return true;
    }
}
