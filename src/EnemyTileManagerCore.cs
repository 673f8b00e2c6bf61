/*
 * Builds a grid of pooled enemy tiles under this object, indexes them by (column, row) and links
 * each tile to its four neighbours. The stage-data path can also turn listed tiles into move,
 * teleport or value-up tiles. Set(WaveData) stores the wave data, lays out the grid and links
 * neighbours. The parameterless Set lays out the grid from the game manager's raw stage data,
 * links neighbours and then resolves move and teleport targets, which needs the dictionary and
 * special lists already filled. Layout sizes are assigned in Awake, so either Set must run after
 * Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyTileManagerCore : MonoBehaviour {
	public int ENEMY_SIZE_X;
	public int ENEMY_SIZE_Y;
	public int ENEMY_COUNT_X;
	public int ENEMY_COUNT_Y;
	public int ENEMY_GAP_X;
	public int ENEMY_GAP_Y;

	/// <summary>
	/// Keyed by (column, row) as a Vector2, with at most one tile per coordinate, so neighbour and
	/// target lookups are plain key checks.
	/// </summary>
	public Dictionary<Vector2, EnemyTile> enemyTileDict = new Dictionary<Vector2, EnemyTile>();
	/// <summary>
	/// These three lists are filled only by NewCreateEnemyTile; the Contains checks there keep each
	/// tile in a list once, even if the raw data names a coordinate twice.
	/// </summary>
	public List<EnemyTile> enemyMoveTileList = new List<EnemyTile>();
	public List<EnemyTile> enemyTeleportTileList = new List<EnemyTile>();
	public List<EnemyTile> enemyValueUpTileList = new List<EnemyTile>();
	private WaveData waveData;

	public int wave;
	public EnemyTileManagerCore nextCore;
	public EnemyTileManagerCore preCore;

	void Awake()
	{
		// The column count is copied from the scene's EnemyTileManager, so that singleton must
		// already exist when this Awake runs.
		ENEMY_SIZE_X = 132;
		ENEMY_SIZE_Y = 60;
		ENEMY_COUNT_X = SceneSingleton<EnemyTileManager>.Instance.ENEMY_COUNT_X;
		ENEMY_COUNT_Y = 50;
		ENEMY_GAP_X = 3;
		ENEMY_GAP_Y = 2;
	}

	public void Set(WaveData _waveData)
	{
		waveData = _waveData;
		CreateEnemyTile();
		SetAroundTile();
	}

	public void Set()
	{
		NewCreateEnemyTile();
		SetAroundTile();
		SetSpecialTiles();
	}

	private void CreateEnemyTile()
	{
		float y = 0;
		for(int i = 0; i < ENEMY_COUNT_Y; i++)
		{
			// The starting x centres the row on the local origin. Example with 3 columns, size 132
			// and gap 3: 66 - 198 = -132, +1.5, -4.5 gives -135, so the columns land at -135, 0
			// and 135.
			float x = (ENEMY_SIZE_X * 0.5f) - (ENEMY_COUNT_X * 0.5f * ENEMY_SIZE_X);
			x += ENEMY_GAP_X * 0.5f;
			x -= ENEMY_GAP_X * ENEMY_COUNT_X * 0.5f;

			// Row 0 sits at y 0 and each later row steps up by tile height plus gap, which is 62
			// with the Awake values, so higher row numbers are higher on screen.
			if(i > 0)
			{
				y += ENEMY_SIZE_Y + ENEMY_GAP_Y;
			}
			for(int j = 0; j < ENEMY_COUNT_X; j++)
			{
				EnemyTile enemyTile = GameObjectPool.Instantiate<EnemyTile>(SceneSingleton<EnemyTileManager>.Instance.enemyTilePrefab.gameObject);
				enemyTile.location = new Vector2(j, i);
				// If the key already exists the first tile keeps it; the later tile is still
				// parented and placed but is not indexed.
				if (enemyTileDict.ContainsKey(enemyTile.location) == false)
				{
					enemyTileDict.Add(enemyTile.location, enemyTile);
				}

				Transform _transform = enemyTile.transform;
				_transform.SetParent(transform);
				_transform.localScale = Vector3.one;

				// Column 0 keeps the starting x, and each later column moves right by tile width
				// plus gap.
				if(j > 0)
				{
					x += ENEMY_SIZE_X + ENEMY_GAP_X;
				}

				_transform.localPosition = new Vector3(x, y);
			}
		}
	}

	private void NewCreateEnemyTile()
	{
		float y = 0;
		RawStageData rawstageData = SceneSingleton<GameManager>.Instance.rawStageData;
		List<RawEnemyTileData> rawEnemyTileDatas = rawstageData.enemyTileList;
		for (int i = 0; i < ENEMY_COUNT_Y; i++)
		{
			float x = (ENEMY_SIZE_X * 0.5f) - (ENEMY_COUNT_X * 0.5f * ENEMY_SIZE_X);
			x += ENEMY_GAP_X * 0.5f;
			x -= ENEMY_GAP_X * ENEMY_COUNT_X * 0.5f;

			if (i > 0)
			{
				y += ENEMY_SIZE_Y + ENEMY_GAP_Y;
			}
			for (int j = 0; j < ENEMY_COUNT_X; j++)
			{
				EnemyTile enemyTile = GameObjectPool.Instantiate<EnemyTile>(SceneSingleton<EnemyTileManager>.Instance.enemyTilePrefab.gameObject);
				enemyTile.location = new Vector2(j, i);
				// Every tile is first set to Normal, so special types are applied on top of a
				// uniform grid.
				enemyTile.SetTileType(EnemyTile.TileType.Normal, 0);

				if (enemyTileDict.ContainsKey(enemyTile.location) == false)
				{
					enemyTileDict.Add(enemyTile.location, enemyTile);
				}

				Transform _transform = enemyTile.transform;
				_transform.SetParent(transform);
				_transform.localScale = Vector3.one;

				if (j > 0)
				{
					x += ENEMY_SIZE_X + ENEMY_GAP_X;
				}

				_transform.localPosition = new Vector3(x, y);
			}
		}

		// In practice mode the raw tile entries are skipped, so the grid stays all Normal and the
		// special lists stay empty.
		if(SceneSingleton<GameManager>.Instance.CurrentGameMode != eGameMode.PracticeMode)
		{
			for (int i = 0; i < rawEnemyTileDatas.Count; i++)
			{
				RawEnemyTileData data = rawEnemyTileDatas[i];
				Vector2 target = data.location;
				string type = data.type;
				// Entries whose location is not in the grid, and unknown type strings, are
				// ignored. Move and teleport keep data.target for SetSpecialTiles, while value-up
				// passes data.value straight to SetTileType.
				if (enemyTileDict.ContainsKey(target))
				{
					EnemyTile enemyTarget = enemyTileDict[target];
					switch (type)
					{
						case "move":
							enemyTarget.SetTileType(EnemyTile.TileType.Move, 0);
							if (enemyMoveTileList.Contains(enemyTarget) == false)
							{
								enemyMoveTileList.Add(enemyTarget);
							}
							enemyTarget.targetLocation = data.target;
							break;
						case "teleport":
							enemyTarget.SetTileType(EnemyTile.TileType.Teleport, 0);
							if (enemyTeleportTileList.Contains(enemyTarget) == false)
							{
								enemyTeleportTileList.Add(enemyTarget);
							}
							enemyTarget.targetLocation = data.target;
							break;
						case "valueup":
							enemyTarget.SetTileType(EnemyTile.TileType.ValueUp, data.value);
							if (enemyValueUpTileList.Contains(enemyTarget) == false)
							{
								enemyValueUpTileList.Add(enemyTarget);
							}
							break;
						default:
							break;
					}
				}
			}
		}
	}

	private void SetAroundTile()//4방향 타일 설정
	{
		// Links are set only when the neighbour coordinate exists, so edge tiles get no link on
		// their outward side. Top is row + 1, which is higher y in the layout.
		var enumerator = enemyTileDict.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Vector2 location = enumerator.Current.Key;
			EnemyTile enemyTile = enumerator.Current.Value;

			float targetX = location.x;
			float targetY = location.y;
			#region TOP
			Vector2 top = new Vector2(targetX, targetY + 1);
			if (enemyTileDict.ContainsKey(top))
			{
				enemyTile.aroundTopTile = enemyTileDict[top];
			}
			#endregion
			#region LEFT
			Vector2 left = new Vector2(targetX - 1, targetY);
			if (enemyTileDict.ContainsKey(left))
			{
				enemyTile.aroundLeftTile = enemyTileDict[left];
			}
			#endregion
			#region RIGHT
			Vector2 right = new Vector2(targetX + 1, targetY);
			if (enemyTileDict.ContainsKey(right))
			{
				enemyTile.aroundRightTile = enemyTileDict[right];
			}
			#endregion
			#region BOTTOM
			Vector2 bottom = new Vector2(targetX, targetY - 1);
			if (enemyTileDict.ContainsKey(bottom))
			{
				enemyTile.aroundBottomTile = enemyTileDict[bottom];
			}
			#endregion
		}
	}

	private void SetSpecialTiles()
	{
		for(int i = 0; i < enemyMoveTileList.Count; i++)
		{
			EnemyTile moveTile = enemyMoveTileList[i];
			// For a move tile, targetLocation is an offset from its own location. It is added to
			// find the target tile, and its signs pick the arrow rotation: for example (1,0) gives
			// 90 degrees and (0,-1) gives 0. A (0,0) offset matches no branch and leaves the
			// rotation unchanged.
			Vector2 targetLocation = moveTile.targetLocation;
			Debug.Log(moveTile.location + targetLocation);
			// Null when location plus offset falls outside the grid; the tile is then left Normal.
			moveTile.targetTile = GetEnemyTile(moveTile.location + targetLocation);
			if (moveTile.targetTile == null)
			{
				moveTile.SetTileType(EnemyTile.TileType.Normal, 0);
			}
			//setting angle
			if (targetLocation.x > 0 && targetLocation.y > 0)
			{
				moveTile.MoveTile.transform.localEulerAngles = new Vector3(0, 0, 135);
			}
			else if(targetLocation.x > 0 && targetLocation.y == 0)
			{
				moveTile.MoveTile.transform.localEulerAngles = new Vector3(0, 0, 90);
			}
			else if(targetLocation.x > 0 && targetLocation.y < 0)
			{
				moveTile.MoveTile.transform.localEulerAngles = new Vector3(0, 0, 45);
			}
			else if(targetLocation.x == 0 && targetLocation.y < 0)
			{
				moveTile.MoveTile.transform.localEulerAngles = new Vector3(0, 0, 0);
			}
			else if(targetLocation.x < 0 && targetLocation.y < 0)
			{
				moveTile.MoveTile.transform.localEulerAngles = new Vector3(0, 0, -45);
			}
			else if(targetLocation.x < 0 && targetLocation.y == 0)
			{
				moveTile.MoveTile.transform.localEulerAngles = new Vector3(0, 0, -90);
			}
			else if(targetLocation.x < 0 && targetLocation.y > 0)
			{
				moveTile.MoveTile.transform.localEulerAngles = new Vector3(0, 0, -135);
			}
			else if(targetLocation.x == 0 && targetLocation.y > 0)
			{
				moveTile.MoveTile.transform.localEulerAngles = new Vector3(0, 0, 180);
			}
		}
		// Unlike a move target, a teleport targetLocation is an absolute grid coordinate. On
		// success the pair is linked both ways, and the partner is also made Teleport even if the
		// raw data did not list it.
		for(int i = 0; i < enemyTeleportTileList.Count; i++)
		{
			EnemyTile teleportTile1 = enemyTeleportTileList[i];
			Vector2 targetLocation = teleportTile1.targetLocation;
			EnemyTile teleportTile2 = GetEnemyTile(targetLocation);
			// A target outside the grid leaves the tile Normal, as entries outside it are skipped.
			if (teleportTile2 == null)
			{
				teleportTile1.SetTileType(EnemyTile.TileType.Normal, 0);
				continue;
			}
			teleportTile1.targetTile = teleportTile2;
			teleportTile2.SetTileType(EnemyTile.TileType.Teleport, 0);
			teleportTile2.targetTile = teleportTile1;
		}
	}

	/// <summary>
	/// Returns null for a coordinate outside the grid instead of throwing, and callers above rely
	/// on that null check.
	/// </summary>
	public EnemyTile GetEnemyTile(Vector2 location)
	{
		if (enemyTileDict.ContainsKey(location))
		{
			return enemyTileDict[location];
		}
		return null;
	}
}
