/*
 * Holds one block's planned move: merge value and flags, destination coordinate, and start and
 * goal positions.
 */
using UnityEngine;
using DG.Tweening;

public class BlockMoveData
{
    public Block block;
    public int mergeValue;
    public bool mergeWithZombie;
    public bool selfDestory;
    public Vector2 destCoord;
    public Vector2 startPos;
    public Vector2 goalPos;
}
