using UnityEngine;

/// <summary>
/// One cell of the 2048 board. It records the block standing on it and its four neighbours;
/// TileManager creates the cells and links them, BlockManager places and removes the blocks.
/// </summary>
public class Tile : MonoBehaviour
{
	/// <summary>
	/// Grid coordinate: x is the column from the left, y the row from the bottom.
	/// </summary>
	public Vector2 location;

	public Tile aroundTopTile;
	public Tile aroundLeftTile;
	public Tile aroundRightTile;
	public Tile aroundBottomTile;

	private Block currentBlock;
	private bool isWillBeSetBlock;

	public Block CurrentBlock
	{
		get { return currentBlock; }
	}

	/// <summary>
	/// Set while a block is sliding onto this tile, before SetBlock runs at the end of its move;
	/// SetBlock and MakeEmpty clear it.
	/// </summary>
	public bool IsWillBeSetBlock
	{
		set { isWillBeSetBlock = value; }
	}

	/// <summary>
	/// A tile reserved by a moving block counts as taken, so nothing new spawns under it.
	/// </summary>
	public bool IsEmpty
	{
		get { return currentBlock == null && !isWillBeSetBlock; }
	}

	/// <summary>
	/// Puts the block on this tile: the block sits at the tile's local position (the block and
	/// tile parents share one layout) and learns the tile's grid location.
	/// </summary>
	public void SetBlock(Block block)
	{
		currentBlock = block;
		isWillBeSetBlock = false;

		if (block != null)
		{
			block.transform.localPosition = transform.localPosition;
			block.SetLocation(location);
		}
	}

	/// <summary>
	/// Forgets the block (the block object itself is left to its owner) and any reservation.
	/// </summary>
	public void MakeEmpty()
	{
		currentBlock = null;
		isWillBeSetBlock = false;
	}
}
