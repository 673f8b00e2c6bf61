/*
 * Runs the board of a sliding, merging number-block puzzle. Set reads the stage's tile counts,
 * scales the board, creates pooled tiles and links each one to its neighbors, filling the
 * coordinate, row and column maps that later queries walk. A drag notification calls
 * MoveNMergeBlock, which plans where each block lands and which pairs merge, empties the tiles and
 * hands the plan to BlockManager. When BlockManager reports that every move has ended, a row or
 * column filled with one value fires guided missiles before the next turn; otherwise the turn
 * advances at once. A full board with no possible merge instead triggers an automatic missile
 * fire.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tile coordinates are (column, row) with row 0 at the bottom, since CreateTile raises Y with each
/// row, so Right and Up move toward higher indices.
/// </summary>
public class TileManager : SceneSingleton<TileManager>
{
	/// <summary>
	/// Tile width, height and the gaps between tiles, in tileParent's local units before its scale
	/// is applied.
	/// </summary>
	public const int TILE_SIZE_X = 132;
	public const int TILE_SIZE_Y = 132;
	public const int TILE_GAP_X = 3;
	public const int TILE_GAP_Y = 3;

	[SerializeField] private Transform tileParent;
	[SerializeField] private Tile tilePrefab;
	[SerializeField] private Transform blockParent;

	[Header("- InGame Information")]
	public int TILE_COUNT_X = 4;
	public int TILE_COUNT_Y = 4;
	/// <summary>
	/// Keys are whole-number float coordinates from CreateTile, so a lookup matches only when given
	/// whole values.
	/// </summary>
	public Dictionary<Vector2, Tile> tileDict = new Dictionary<Vector2, Tile>();
	public List<Tile> tileList = new List<Tile>();
	/// <summary>
	/// Row index to that row's tiles in ascending column order, and in tileByColumnDict column
	/// index to tiles in ascending row order, as CreateTile adds them; CheckMatchLine scans these
	/// lines.
	/// </summary>
	public Dictionary<int, List<Tile>> tileByRowDict = new Dictionary<int, List<Tile>>();
	public Dictionary<int, List<Tile>> tileByColumnDict = new Dictionary<int, List<Tile>>();

	/// <summary>
	/// Set by MoveNMergeBlock when the last drag moved or merged at least one block;
	/// isGameOverState is set by CheckGameOverCondition.
	/// </summary>
	public bool isExistMoveBlock = false;
	public bool isGameOverState = false;

	/// <summary>
	/// 빈 타일 선택 방식 2
	/// </summary>
	Queue<Tile> shuffledTiles;

	/// <summary>
	/// Subscribes to drags and to the end of block movement; OnDestroy removes the same two
	/// handlers so a destroyed manager gets no more notifications.
	/// </summary>
	private void Awake()
	{
		NotificationCenter defaultCenter = SceneSingleton<NotificationCenter>.Instance;

		if (defaultCenter != null)
		{
			defaultCenter.AddObserver(On_Input_Drag, Message.Input_Drag);
			defaultCenter.AddObserver(On_BlockManager_AllBlockMoveEnded, Message.BlockManager_AllBlockMoveEnded);
		}
	}

	private void OnDestroy()
	{
		NotificationCenter defaultCenter = SceneSingleton<NotificationCenter>.Instance;

		if (defaultCenter != null)
		{
			defaultCenter.RemoveObserver(On_Input_Drag);
			defaultCenter.RemoveObserver(On_BlockManager_AllBlockMoveEnded);
		}
	}

	public void Set()
	{
		RawStageData rawStageData = GameManager.Instance.rawStageData;

		TILE_COUNT_X = rawStageData.tileCountX;
		TILE_COUNT_Y = rawStageData.tileCountY;

		// Blocks and tiles shrink together by the grid's larger side so bigger grids fit the same
		// space; a 5x4 stage uses 0.8. A largest side outside 4 to 7 leaves both scales as they
		// were.
		switch (Mathf.Max(TILE_COUNT_X, TILE_COUNT_Y))
		{
			case 4:
				blockParent.localScale = Vector3.one;
				tileParent.localScale = Vector3.one;

				break;
			case 5:
				blockParent.localScale = Vector3.one * 0.8f;
				tileParent.localScale = Vector3.one * 0.8f;

				break;
			case 6:
				blockParent.localScale = Vector3.one * 0.65f;
				tileParent.localScale = Vector3.one * 0.65f;

				break;
			case 7:
				blockParent.localScale = Vector3.one * 0.57f;
				tileParent.localScale = Vector3.one * 0.57f;

				break;
		}

		// Tiles must exist before SetAroundTile links them. Neither step empties the collections
		// first, so a fresh grid needs Clear to have run before Set.
		CreateTile();
		SetAroundTile();
	}

	/// <summary>
	/// Returns every tile to the pool and empties all four collections and both flags, so Set can
	/// rebuild a grid of another size.
	/// </summary>
	public void Clear()
	{
		isExistMoveBlock = false;
		isGameOverState = false;

		for (int i = 0; i < tileList.Count; ++i)
		{
			Tile tile = tileList[i];
			GameObjectPool.Destroy(tile.gameObject);
		}

		tileList.Clear();
		tileDict.Clear();
		tileByRowDict.Clear();
		tileByColumnDict.Clear();
	}

	private void CreateTile()
	{
		// Centers the grid on tileParent's origin. For 4 rows: 66 - 264 + 1.5 - 6 = -202.5, and
		// each later row adds 135, giving -202.5, -67.5, 67.5, 202.5. The 1.5 is half a gap,
		// because n tiles have only n-1 gaps between them.
		float Y = (TILE_SIZE_Y * 0.5f) - TILE_COUNT_Y * 0.5f * TILE_SIZE_Y;

		// 맞춰주기 위한 offset
		Y += 1.5f;

		Y -= TILE_GAP_Y * TILE_COUNT_Y * 0.5f;

		for (int i = 0; i < TILE_COUNT_Y; ++i)
		{
			// The same centering is recomputed for each row so X restarts at the left edge.
			float X = (TILE_SIZE_X * 0.5f) - TILE_COUNT_X * 0.5f * TILE_SIZE_X;

			// 맞춰주기 위한 offset
			X += 1.5f;

			X -= TILE_GAP_X * TILE_COUNT_X * 0.5f;

			// The first row and column keep the start position; each later one steps by one tile
			// plus one gap.
			if (i > 0)
			{
				Y += TILE_SIZE_Y + TILE_GAP_Y;
			}

			for (int j = 0; j < TILE_COUNT_X; ++j)
			{
				Tile tile = GameObjectPool.Instantiate<Tile>(tilePrefab.gameObject);
				tile.name = $"{tile.name} x:{j}, y:{i}";
				tile.location = new Vector2(j, i);

				// These guards matter only if the collections still hold tiles; after Clear every
				// location and tile is new.
				if (!tileDict.ContainsKey(tile.location))
					tileDict.Add(tile.location, tile);

				if (!tileList.Contains(tile))
					tileList.Add(tile);

				if (!tileByRowDict.ContainsKey(i))
				{
					List<Tile> tileGroup = new List<Tile>();
					tileGroup.Add(tile);
					tileByRowDict.Add(i, tileGroup);
				}
				else
				{
					tileByRowDict[i].Add(tile);
				}

				if (!tileByColumnDict.ContainsKey(j))
				{
					List<Tile> tileGroup = new List<Tile>();
					tileGroup.Add(tile);
					tileByColumnDict.Add(j, tileGroup);
				}
				else
				{
					tileByColumnDict[j].Add(tile);
				}

				Transform tileTransform = tile.transform;
				tileTransform.SetParent(tileParent);
				// SetParent keeps the world transform by default, which would counter the parent's
				// scale; resetting localScale lets the scale chosen in Set apply to the tile.
				tileTransform.localScale = Vector3.one;

				if (j > 0)
				{
					X += TILE_SIZE_X + TILE_GAP_X;
				}

				tileTransform.localPosition = new Vector3(X, Y);
			}
		}
	}

	/// <summary>
	/// Links each tile to the tiles one step up, down, left and right. Sides that fall outside the
	/// grid are not assigned, so on a 4x4 grid tile (0,0) gets only top and right.
	/// </summary>
	private void SetAroundTile()
	{
		var enumerator = tileDict.GetEnumerator();

		while (enumerator.MoveNext())
		{
			Vector2 keyLocation = enumerator.Current.Key;
			Tile tile = enumerator.Current.Value;

			float x = keyLocation.x;
			float y = keyLocation.y;

			Vector2 topLocation = new Vector2(x, y + 1f);

			if (tileDict.ContainsKey(topLocation))
				tile.aroundTopTile = tileDict[topLocation];

			Vector2 leftLocation = new Vector2(x - 1f, y);

			if (tileDict.ContainsKey(leftLocation))
				tile.aroundLeftTile = tileDict[leftLocation];

			Vector2 rightLocation = new Vector2(x + 1f, y);

			if (tileDict.ContainsKey(rightLocation))
				tile.aroundRightTile = tileDict[rightLocation];

			Vector2 bottomLocation = new Vector2(x, y - 1f);

			if (tileDict.ContainsKey(bottomLocation))
				tile.aroundBottomTile = tileDict[bottomLocation];
		}
	}

	public Tile GetTile(float x, float y)
	{
		Vector2 location = new Vector2(x, y);
		return GetTile(location);
	}

	/// <summary>
	/// Returns null for coordinates outside the grid instead of throwing.
	/// </summary>
	public Tile GetTile(Vector2 location)
	{
		if (tileDict.ContainsKey(location))
			return tileDict[location];

		return null;
	}

	/// <summary>
	/// Shuffles a copy of all tiles and returns the first empty one, so each call draws a new
	/// order. Returns null when no tile is empty; the rest of the shuffle stays in shuffledTiles.
	/// </summary>
	public Tile GetRandomEmptyTile()
	{
		shuffledTiles = new Queue<Tile>(Utility.ShuffleArray(tileList.ToArray(), 10));

		while (shuffledTiles.Count > 0)
		{
			Tile tile = shuffledTiles.Dequeue();

			if (tile.IsEmpty)
				return tile;
		}

		return null;
	}

	/// <summary>
	/// Same as GetRandomEmptyTile, but returns a tile holding a block, or null on an empty board.
	/// </summary>
	public Tile GetRandomHasBlockTile()
	{
		shuffledTiles = new Queue<Tile>(Utility.ShuffleArray(tileList.ToArray(), 10));

		while (shuffledTiles.Count > 0)
		{
			Tile tile = shuffledTiles.Dequeue();

			if (!tile.IsEmpty)
				return tile;
		}

		return null;
	}

	/// <summary>
	/// Refills shuffledTiles with a new shuffle only when the queue is missing or used up.
	/// </summary>
	private void CheckShuffle()
	{
		if (shuffledTiles == null || shuffledTiles.Count <= 0)
		{
			shuffledTiles = new Queue<Tile>(Utility.ShuffleArray(tileList.ToArray(), 10));
		}
	}

	/// <summary>
	/// 블럭이 합쳐질 수 있는지 체크합니다.
	/// </summary>
	bool CanMergeBlock(Block currentBlock, Block targetBlock, ref int mergeValue)
	{
		// A null on either side means no merge, so the result is false and mergeValue is left as
		// the caller set it.
		if (currentBlock != null && targetBlock != null)
		{
			// Blocks that already hold the stage's MaxBlockValue never merge. This caps growth;
			// for example, two 64s give mergeValue 128 unless 64 is the cap. As in
			// CheckGameOverCondition, equal magnitudes merge when at least one block is positive.
			if (Mathf.Abs(targetBlock.Num) == Mathf.Abs(currentBlock.Num) && (targetBlock.Num > 0 || currentBlock.Num > 0)
				&& currentBlock.Num != GameManager.Instance.stageData.MaxBlockValue)
			{
				// Two 8s give 16.
				mergeValue = targetBlock.Num * 2;

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Plans the whole move before any block is touched. It groups occupied tiles into lines along
	/// the drag and walks each line from the edge it moves toward. dict records the cell each block
	/// ends in, and mergeValueDict records the doubled value of each cell where a merge happens.
	/// Returns true and hands both maps to BlockManager only when something moves or merges.
	/// </summary>
	public bool MoveNMergeBlock(MoveDirection direction)
	{
		List<Tile> hasBlockTileList = GetHasBlockTileList();
		Dictionary<int, List<Tile>> tileGroupDict = new Dictionary<int, List<Tile>>();

		// Horizontal drags group tiles by row and sort each row by column; vertical drags group by
		// column and sort by row.
		if (direction == MoveDirection.Right || direction == MoveDirection.Left)
		{
			for (int i = 0; i < hasBlockTileList.Count; ++i)
			{
				Tile tile = hasBlockTileList[i];

				int y = (int)tile.location.y;
				List<Tile> values = null;

				if (!tileGroupDict.ContainsKey(y))
				{
					values = new List<Tile>();
					tileGroupDict.Add(y, values);
				}
				else
				{
					values = tileGroupDict[y];
				}

				values.Add(tile);
			}

			var enumerator = tileGroupDict.GetEnumerator();

			while (enumerator.MoveNext())
			{
				var values = enumerator.Current.Value;
				values.Sort(SortCol);
			}
		}
		else if (direction == MoveDirection.Down || direction == MoveDirection.Up)
		{
			for (int i = 0; i < hasBlockTileList.Count; ++i)
			{
				Tile tile = hasBlockTileList[i];

				int x = (int)tile.location.x;
				List<Tile> values = null;

				if (!tileGroupDict.ContainsKey(x))
				{
					values = new List<Tile>();
					tileGroupDict.Add(x, values);
				}
				else
				{
					values = tileGroupDict[x];
				}

				values.Add(tile);
			}

			var enumerator = tileGroupDict.GetEnumerator();

			while (enumerator.MoveNext())
			{
				var values = enumerator.Current.Value;
				values.Sort(SortRow);
			}
		}

		// Maps a destination cell to the blocks that end there: the first is the block that
		// landed, and a second is the block merging into it.
		Dictionary<Vector2, List<Block>> dict = new Dictionary<Vector2, List<Block>>();
		Dictionary<Vector2, int> mergeValueDict = new Dictionary<Vector2, int>();

		// 움직이는 블럭이 모두 합쳐졌는지 확인 합니다.
		isExistMoveBlock = false;
		isGameOverState = false;

		// Tiles are taken from the leading edge first (highest index for Right and Up, lowest for
		// Left and Down), so the cells claimed so far always form an unbroken run from that edge.
		var enumerator2 = tileGroupDict.GetEnumerator();

		while (enumerator2.MoveNext())
		{
			List<Tile> tileGroup = enumerator2.Current.Value;

			for (int i = 0; i < tileGroup.Count; ++i)
			{
				if (direction == MoveDirection.Right)
				{
					Tile tile = tileGroup[tileGroup.Count - 1 - i];

					// Skips claimed cells to find the free cell nearest the right edge. A block at
					// x=1 with x=3 and x=2 claimed stops at x=1 unless it merges into x=2.
					for (int j = TILE_COUNT_X - 1; j >= tile.location.x; --j)
					{
						if (dict.ContainsKey(new Vector2(j, tile.location.y)))
							continue;

						// A block may merge into the cell just past its stop only if that cell is
						// claimed and has not merged yet. This keeps each cell to one merge per
						// move, so 2,2,4 sliding right gives 4 and 4, and never 8.
						if (dict.ContainsKey(new Vector2(j + 1, tile.location.y)) && !mergeValueDict.ContainsKey(new Vector2(j + 1, tile.location.y)))
						{
							List<Block> blockGroup = dict[new Vector2(j + 1, tile.location.y)];
							int mergeValue = 0;

							if (CanMergeBlock(tile.CurrentBlock, blockGroup[0], ref mergeValue))
							{
								blockGroup.Add(tile.CurrentBlock);
								mergeValueDict.Add(new Vector2(j + 1, tile.location.y), mergeValue);

								isExistMoveBlock = true;
								break;
							}
						}

						if (!dict.ContainsKey(new Vector2(j, tile.location.y)))
						{
							List<Block> blockGroup = new List<Block>();
							blockGroup.Add(tile.CurrentBlock);
							dict.Add(new Vector2(j, tile.location.y), blockGroup);
						}
						else
						{
							List<Block> blockGroup = dict[new Vector2(j, tile.location.y)];
							blockGroup.Add(tile.CurrentBlock);
						}

						// A block already against the wall or a blocker ends in its own cell,
						// which does not count as a move.
						if (tile.location != new Vector2(j, tile.location.y))
							isExistMoveBlock = true;

						break;
					}
				}
				else if (direction == MoveDirection.Left)
				{
					// Mirror of Right: walks from column 0 upward and tries a merge into the cell
					// at j-1.
					Tile tile = tileGroup[i];

					for (int j = 0; j <= tile.location.x; ++j)
					{
						if (dict.ContainsKey(new Vector2(j, tile.location.y)))
							continue;

						if (dict.ContainsKey(new Vector2(j - 1, tile.location.y)) && !mergeValueDict.ContainsKey(new Vector2(j - 1, tile.location.y)))
						{
							List<Block> blockGroup = dict[new Vector2(j - 1, tile.location.y)];
							int mergeValue = 0;

							if (CanMergeBlock(tile.CurrentBlock, blockGroup[0], ref mergeValue))
							{
								blockGroup.Add(tile.CurrentBlock);
								mergeValueDict.Add(new Vector2(j - 1, tile.location.y), mergeValue);

								isExistMoveBlock = true;
								break;
							}
						}

						if (!dict.ContainsKey(new Vector2(j, tile.location.y)))
						{
							List<Block> blockGroup = new List<Block>();
							blockGroup.Add(tile.CurrentBlock);
							dict.Add(new Vector2(j, tile.location.y), blockGroup);
						}
						else
						{
							List<Block> blockGroup = dict[new Vector2(j, tile.location.y)];
							blockGroup.Add(tile.CurrentBlock);
						}

						if (tile.location != new Vector2(j, tile.location.y))
							isExistMoveBlock = true;

						break;
					}
				}
				else if (direction == MoveDirection.Up)
				{
					// Same as Right, but along the column toward the top row TILE_COUNT_Y-1.
					Tile tile = tileGroup[tileGroup.Count - 1 - i];

					for (int j = TILE_COUNT_Y - 1; j >= tile.location.y; --j)
					{
						if (dict.ContainsKey(new Vector2(tile.location.x, j)))
							continue;

						if (dict.ContainsKey(new Vector2(tile.location.x, j + 1)) && !mergeValueDict.ContainsKey(new Vector2(tile.location.x, j + 1)))
						{
							List<Block> blockGroup = dict[new Vector2(tile.location.x, j + 1)];
							int mergeValue = 0;

							if (CanMergeBlock(tile.CurrentBlock, blockGroup[0], ref mergeValue))
							{
								blockGroup.Add(tile.CurrentBlock);
								mergeValueDict.Add(new Vector2(tile.location.x, j + 1), mergeValue);

								isExistMoveBlock = true;
								break;
							}
						}

						if (!dict.ContainsKey(new Vector2(tile.location.x, j)))
						{
							List<Block> blockGroup = new List<Block>();
							blockGroup.Add(tile.CurrentBlock);
							dict.Add(new Vector2(tile.location.x, j), blockGroup);
						}
						else
						{
							List<Block> blockGroup = dict[new Vector2(tile.location.x, j)];
							blockGroup.Add(tile.CurrentBlock);
						}

						if (tile.location != new Vector2(tile.location.x, j))
							isExistMoveBlock = true;

						break;
					}
				}
				else if (direction == MoveDirection.Down)
				{
					// Same as Left, but along the column toward row 0.
					Tile tile = tileGroup[i];

					for (int j = 0; j <= tile.location.y; ++j)
					{
						if (dict.ContainsKey(new Vector2(tile.location.x, j)))
							continue;

						if (dict.ContainsKey(new Vector2(tile.location.x, j - 1)) && !mergeValueDict.ContainsKey(new Vector2(tile.location.x, j - 1)))
						{
							List<Block> blockGroup = dict[new Vector2(tile.location.x, j - 1)];
							int mergeValue = 0;

							if (CanMergeBlock(tile.CurrentBlock, blockGroup[0], ref mergeValue))
							{
								blockGroup.Add(tile.CurrentBlock);
								mergeValueDict.Add(new Vector2(tile.location.x, j - 1), mergeValue);

								isExistMoveBlock = true;
								break;
							}
						}

						if (!dict.ContainsKey(new Vector2(tile.location.x, j)))
						{
							List<Block> blockGroup = new List<Block>();
							blockGroup.Add(tile.CurrentBlock);
							dict.Add(new Vector2(tile.location.x, j), blockGroup);
						}
						else
						{
							List<Block> blockGroup = dict[new Vector2(tile.location.x, j)];
							blockGroup.Add(tile.CurrentBlock);
						}

						if (tile.location != new Vector2(tile.location.x, j))
							isExistMoveBlock = true;

						break;
					}
				}
			}
		}

		if (!isExistMoveBlock)
		{
			// 만약에, 숫자 블록이 다 찼고, 숫자 블록이 합쳐지지 않는 상태일 경우, 미사일이 자동으로 발사됩니다.
			if (hasBlockTileList.Count == TILE_COUNT_X * TILE_COUNT_Y)
			{
				// CheckGameOverCondition sets isGameOverState as a side effect. The DOTween
				// sequence runs the warning, state change, start notification and charge sound
				// first; 0.4 seconds later it counts the shot and sends the attack notification.
				if (CheckGameOverCondition())
				{
					Sequence seq = DOTween.Sequence();
					seq.AppendCallback(() =>
					{
						SceneSingleton<UIManager>.Instance.Warning_In2048Puzzle("warning_full_block_auto_fire", 1.2f);
						GameManager.Instance.TryChangeState(eGameState.MissileFire);
						SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Input_PressStart);
						GameSceneSound.Instance.playSound(EGameSceneSound.Charging);
					}).AppendInterval(0.4f).
					AppendCallback(() =>
					{
						++Singleton<RecordManager>.Instance.normalMissileFireCnt;
						SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.AttackButton_OnClick);
					});
				}
			}
		}

		if (isExistMoveBlock == true)
		{
			// Every occupied tile is emptied because the new placement exists only in dict, which
			// BlockManager receives right after.
			var tileEnumerator = tileDict.GetEnumerator();

			while (tileEnumerator.MoveNext())
			{
				var tempTile = tileEnumerator.Current.Value;

				if (!tempTile.IsEmpty)
				{
					// 단순 초기화
					tempTile.MakeEmpty();
				}
			}

			BlockManager.Instance.MoveNMergeBlock(dict, mergeValueDict);

			return true;
		}

		return false;
	}

	/// <summary>
	/// 게임오버될 조건인지 체크한다.
	/// </summary>
	public bool CheckGameOverCondition()
	{
		// Returns false as soon as any tile has a right or top neighbor it could merge with, and
		// true otherwise; checking only right and top covers each adjacent pair once. Empty cells
		// do not count as a move, so true means no mergeable pair whether or not the board is
		// full.
		isGameOverState = false;

		var enumerator = tileDict.GetEnumerator();

		while (enumerator.MoveNext())
		{
			Tile tile = enumerator.Current.Value;

			if (tile.IsEmpty) // 블럭이 비어있는 곳은 검사 안함
				continue;

			// A block at MaxBlockValue cannot grow, so it is not tested as a merge partner from
			// its own side.
			if (tile.CurrentBlock.Num == GameManager.Instance.stageData.MaxBlockValue)
				continue;

			// 오른쪽 타일 탐색
			Vector2 rightLocation = new Vector2(tile.location.x + 1, tile.location.y);

			if (tileDict.ContainsKey(rightLocation))
			{
				Tile rightTile = tileDict[rightLocation];

				if (!rightTile.IsEmpty)
				{
					if (Mathf.Abs(tile.CurrentBlock.Num) == Mathf.Abs(rightTile.CurrentBlock.Num))
					{
						if (tile.CurrentBlock.Num > 0 || rightTile.CurrentBlock.Num > 0)
						{
							return false;
						}
					}
				}
			}

			// 위쪽
			Vector2 topLocation = new Vector2(tile.location.x, tile.location.y + 1);

			if (tileDict.ContainsKey(topLocation))
			{
				Tile topTile = tileDict[topLocation];

				if (!topTile.IsEmpty)
				{
					if (Mathf.Abs(tile.CurrentBlock.Num) == Mathf.Abs(topTile.CurrentBlock.Num))
					{
						if (tile.CurrentBlock.Num > 0 || topTile.CurrentBlock.Num > 0)
						{
							return false;
						}
					}
				}
			}
		}

		isGameOverState = true;
		return true;
	}

	/// <summary>
	/// Collects occupied tiles in tileDict enumeration order; MoveNMergeBlock sorts its groups
	/// afterwards, so this order does not affect the move.
	/// </summary>
	private List<Tile> GetHasBlockTileList()
	{
		List<Tile> list = new List<Tile>();
		var enumerator = tileDict.GetEnumerator();

		while (enumerator.MoveNext())
		{
			var tile = enumerator.Current.Value;

			if (!tile.IsEmpty)
			{
				list.Add(tile);
			}
		}

		return list;
	}

	/// <summary>
	/// Builds a new list on each call, so callers can change it without affecting tileDict.
	/// </summary>
	public List<Tile> GetAllTiles()
	{
		return tileDict.Values.ToList();
	}

	/// <summary>
	/// Ascending comparator on row for List.Sort, and SortCol below does the same on column; equal
	/// indices return 0.
	/// </summary>
	static int SortRow(Tile _a, Tile _b)
	{
		int aRow = (int)_a.location.y;
		int bRow = (int)_b.location.y;

		if (aRow < bRow)
			return -1;

		if (aRow > bRow)
			return 1;

		return 0;
	}

	static int SortCol(Tile _a, Tile _b)
	{
		int aCol = (int)_a.location.x;
		int bCol = (int)_b.location.x;

		if (aCol < bCol)
			return -1;

		if (aCol > bCol)
			return 1;

		return 0;
	}

	/// <summary>
	/// A line matches when each of its tiles holds a block and all share the same Num, sign
	/// included: 8,8,8,8 matches, but 8,8,-8,8 and a line with a gap do not. Each matching row and
	/// column starts its own missile coroutine, so a tile in both a matching row and a matching
	/// column fires in both. Returns whether any line matched.
	/// </summary>
	private bool CheckMatchLine()
	{
		bool isFullLine = false;

		var rowEnumerator = tileByRowDict.GetEnumerator();

		while (rowEnumerator.MoveNext())
		{
			var temp = rowEnumerator.Current;
			List<Tile> tileGroup = temp.Value;
			bool isMatchLine = true;
			// checkNum holds the previous tile's value; the first tile only sets it.
			int checkNum = 0;

			for (int i = 0; i < tileGroup.Count; ++i)
			{
				Tile tile = tileGroup[i];

				if (tile.IsEmpty)
				{
					isMatchLine = false;
					break;
				}

				if (i != 0)
				{
					if (tile.CurrentBlock != null)
					{
						if (tile.CurrentBlock.Num != checkNum)
						{
							isMatchLine = false;
							break;
						}
					}
				}

				if (tile.CurrentBlock != null)
					checkNum = tile.CurrentBlock.Num;
			}

			if (isMatchLine)
			{
				isFullLine = true;
				StartCoroutine(GuidedMissileFireCoroutine(tileGroup));
			}
		}

		var colEnumerator = tileByColumnDict.GetEnumerator();

		while (colEnumerator.MoveNext())
		{
			var temp = colEnumerator.Current;
			List<Tile> tileGroup = temp.Value;
			bool isMatchLine = true;
			int checkNum = 0;

			for (int i = 0; i < tileGroup.Count; ++i)
			{
				Tile tile = tileGroup[i];

				if (tile.IsEmpty)
				{
					isMatchLine = false;
					break;
				}

				if (i != 0)
				{
					if (tile.CurrentBlock != null)
					{
						if (tile.CurrentBlock.Num != checkNum)
						{
							isMatchLine = false;
							break;
						}
					}
				}

				if (tile.CurrentBlock != null)
					checkNum = tile.CurrentBlock.Num;
			}

			if (isMatchLine)
			{
				isFullLine = true;

				StartCoroutine(GuidedMissileFireCoroutine(tileGroup));
			}
		}

		return isFullLine;
	}

	private void On_Input_Drag(Notification notification)
	{
		// The userInfo entry must hold a boxed MoveDirection for this cast. The move's boolean
		// result is not used here.
		MoveDirection direction = (MoveDirection)notification.userInfo["direction"];

		MoveNMergeBlock(direction);
	}

	private void On_BlockManager_AllBlockMoveEnded(Notification notification)
	{
		// When a line matches, the turn change is left to GuidedMissileFireCoroutine; otherwise
		// the next turn starts here.
		if (!CheckMatchLine())
		{
			SceneSingleton<GameManager>.Instance.NextTurn();
		}
	}

	/// <summary>
	/// Flashes the effect on each block of the line for 0.35 seconds, waits 0.4, fires one guided
	/// missile per block, fades the effect over 0.2 seconds and then turns it off. With no enemies
	/// it skips every effect, but NextTurn runs in both cases.
	/// </summary>
	private IEnumerator GuidedMissileFireCoroutine(List<Tile> fireTiles)
	{
		List<Enemy> enemyList = SceneSingleton<EnemyManager>.Instance.curCore.enemyList;

		if (enemyList != null && enemyList.Count > 0)
		{
			GameSceneSound.Instance.playSound(EGameSceneSound.LineMatch);

			for (int j = 0; j < fireTiles.Count; ++j)
			{
				Tile fireTile = fireTiles[j];
				Block block = fireTile.CurrentBlock;
				block.guidedMissileEffect.gameObject.SetActive(true);

				// 유도탄 이펙트 활성화, 0.35f 동안 반짝거림
				block.guidedMissileEffect.alpha = 0f;
				TweenAlpha.Begin(block.guidedMissileEffect.gameObject, 0.35f, 1f, 0);
			}

			yield return new WaitForSeconds(0.4f);

			// 유도탄 이펙트가 비활성화 된 후, 목표 에너미를 설정하면서 유도탄 발사
			for (int j = 0; j < fireTiles.Count; ++j)
			{
				Tile fireTile = fireTiles[j];
				// Each block picks its own random target, so several missiles may go to the same
				// enemy. With every enemy dead by now none fires, but the effect still goes off.
				if (enemyList.Count > 0)
				{
					int rand = Random.Range(0, enemyList.Count);
					Enemy targetEnemy = enemyList[rand];
					SceneSingleton<MissileManager>.Instance.FireGuidedMissile(fireTile.CurrentBlock, targetEnemy);
				}

				// 이펙트 비활성화
				Block block = fireTile.CurrentBlock;
				TweenAlpha.Begin(block.guidedMissileEffect.gameObject, 0.2f, 0, 0);
				StartCoroutine(BlockGuidedMissileEffectOff(block, 0.2f));
			}
		}

		// 다음 턴
		SceneSingleton<GameManager>.Instance.NextTurn();
	}

	private IEnumerator BlockGuidedMissileEffectOff(Block block, float t)
	{
		// Waits out the alpha fade before deactivating; callers pass the same 0.2 seconds as the
		// fade.
		yield return new WaitForSeconds(t);
		block.guidedMissileEffect.gameObject.SetActive(false);
	}
}
