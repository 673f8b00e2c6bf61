/*
 * Tracks which enemy stands on one grid tile and draws the tile's special overlay. Tiles link to
 * their four neighbours, and an enemy that covers several tiles is written into this tile and up
 * to three tiles to its right. SetTileType shows the overlay for the chosen type.
 * PlayMoveTileAnimation and PlayValueUpTileAnimation flash that overlay and then turn the tile
 * back to Normal. Awake caches the glow sprite under each overlay, so it must run before
 * SetTileType picks a ValueUp sprite or any animation plays.
 */
using UnityEngine;
using DG.Tweening;

using Random = UnityEngine.Random;

public class EnemyTile : MonoBehaviour
{
	public enum TileType
	{
		Normal,
		Move,
		Teleport,
		ValueUp,
	}

	public EnemyTile aroundTopTile;
	public EnemyTile aroundLeftTile;
	public EnemyTile aroundRightTile;
	public EnemyTile aroundBottomTile;

	public Enemy enemy;
	public Vector2 location;

	[SerializeField]
	private Enemy currentEnemy;
	/// <summary>
	/// True when no enemy reference is stored, which also covers the extra tiles of a wide enemy
	/// written by SetEnemy.
	/// </summary>
	public bool IsEmpty
	{
		get
		{
			if (currentEnemy == null)
				return true;

			return false;
		}
	}
	public Enemy CurrentEnemy
	{
		get
		{
			if (currentEnemy != null)
			{
				return currentEnemy;
			}

			return null;
		}
	}

	[SerializeField]
	private TileType currentTileType;
	public TileType Current_Type { get { return currentTileType; } }

	public Vector2 targetLocation;
	public EnemyTile targetTile;

	[Space(10)]
	public UISprite bgSprite;
	[SerializeField]
	private UISprite moveTile;
	[SerializeField]
	private UISprite teleportTile;
	[SerializeField]
	private UISprite valueUpTile;

	[SerializeField]
	private UISprite tileEdge;

	private UISprite moveGlow;
	private UISprite teleportGlow;
	private UISprite valueUpGlow;
	private UISprite edgeGlow;

	/// <summary>
	/// Multiplier stored only by the ValueUp case of SetTileType; other types leave the previous
	/// value here.
	/// </summary>
	public float value;

	public UISprite MoveTile { get { return moveTile; } }
	
	[SerializeField]
	private Color moveGlowColor = Color.white;
	[SerializeField]
	private Color teleportGlowColor = Color.white;
	[SerializeField]
	private Color valueGlowColor = Color.white;

	private float glowEdgeTweenID;

	/// <summary>
	/// Each overlay must have its glow sprite as child 0, which starts hidden until an animation
	/// turns it on.
	/// </summary>
	private void Awake()
	{
		moveGlow = moveTile.transform.GetChild(0).GetComponent<UISprite>();
		moveGlow.gameObject.SetActive(false);

		teleportGlow = teleportTile.transform.GetChild(0).GetComponent<UISprite>();
		teleportGlow.gameObject.SetActive(false);

		valueUpGlow = valueUpTile.transform.GetChild(0).GetComponent<UISprite>();
		valueUpGlow.gameObject.SetActive(false);

		edgeGlow = tileEdge.transform.GetChild(0).GetComponent<UISprite>();
		edgeGlow.gameObject.SetActive(false);
	}

	public void MakeEmpty()
	{
		currentEnemy = null;
	}

	/// <summary>
	/// Clears this tile and, following aroundRightTile links, up to three more tiles by the enemy's
	/// Count_Of_Tile_Occupying; for width 3 it clears this tile and the next two. The chain stops
	/// at the first missing neighbour, widths above 4 clear only 4 tiles, and the tiles are cleared
	/// whatever enemy they hold.
	/// </summary>
	public void MakeEmpty(Enemy enemy)
	{
		MakeEmpty();

		var width = enemy.Enemy_Data.Count_Of_Tile_Occupying;
		if (width > 1 && aroundRightTile != null)
		{
			aroundRightTile.MakeEmpty();

			if (width > 2 && aroundRightTile.aroundRightTile != null)
			{
				aroundRightTile.aroundRightTile.MakeEmpty();

				if (width > 3 && aroundRightTile.aroundRightTile.aroundRightTile != null)
				{
					aroundRightTile.aroundRightTile.aroundRightTile.MakeEmpty();
				}
			}
		}
	}

	/// <summary>
	/// Mirrors MakeEmpty(Enemy): with width 2, this tile and its right neighbour both reference the
	/// enemy, so either tile reports it as CurrentEnemy.
	/// </summary>
	public void SetEnemy(Enemy enemy)
	{
		currentEnemy = enemy;

		var width = enemy.Enemy_Data.Count_Of_Tile_Occupying;
		if (width > 1 && aroundRightTile != null)
		{
			aroundRightTile.currentEnemy = enemy;

			if (width > 2 && aroundRightTile.aroundRightTile != null)
			{
				aroundRightTile.aroundRightTile.currentEnemy = enemy;

				if (width > 3 && aroundRightTile.aroundRightTile.aroundRightTile != null)
				{
					aroundRightTile.aroundRightTile.aroundRightTile.currentEnemy = enemy;
				}
			}
		}
	}
	
	/// <summary>
	/// Each case shows only its own overlay, and Normal also hides the edge; unlisted types change
	/// nothing but the stored type.
	/// </summary>
	public void SetTileType(TileType type, float value = 0f)
	{
		currentTileType = type;

		switch (type)
		{
			case TileType.Normal :
				moveTile.gameObject.SetActive(false);
				teleportTile.gameObject.SetActive(false);
				valueUpTile.gameObject.SetActive(false);

				tileEdge.gameObject.SetActive(false);
				break;

			case TileType.Move :
				moveTile.gameObject.SetActive(true);
				teleportTile.gameObject.SetActive(false);
				valueUpTile.gameObject.SetActive(false);

				tileEdge.gameObject.SetActive(true);
				break;

			case TileType.Teleport:
				moveTile.gameObject.SetActive(false);
				teleportTile.gameObject.SetActive(true);
				valueUpTile.gameObject.SetActive(false);

				tileEdge.gameObject.SetActive(true);
				break;

			case TileType.ValueUp:
				moveTile.gameObject.SetActive(false);
				teleportTile.gameObject.SetActive(false);
				valueUpTile.gameObject.SetActive(true);

				tileEdge.gameObject.SetActive(true);

				this.value = value;

				// Exact float matches pick the sprite pair for 2, 4, 8 and 16; any other value
				// keeps whichever sprite names were set before.
				if (value == 2f)
				{
					valueUpTile.spriteName = "ufo_tile_x2";
					valueUpGlow.spriteName = "ufo_tile_x2_glow";
				}
				else if(value == 4f)
				{
					valueUpTile.spriteName = "ufo_tile_x4";
					valueUpGlow.spriteName = "ufo_tile_x4_glow";
				}
				else if(value == 8f)
				{
					valueUpTile.spriteName = "ufo_tile_x8";
					valueUpGlow.spriteName = "ufo_tile_x8_glow";
				}
				else if(value == 16f)
				{
					valueUpTile.spriteName = "ufo_tile_x16";
					valueUpGlow.spriteName = "ufo_tile_x16_glow";
				}

				// Resizes both sprites to the newly chosen artwork.
				valueUpTile.MakePixelPerfect();
				valueUpGlow.MakePixelPerfect();
				break;

			default :
				break;
		}
	}

	/// <summary>
	/// Scales the edge glow to 1.5 while fading its alpha to 0 over 0.5 seconds, under this tile as
	/// id.
	/// </summary>
	public void PlayGlowEdgeAnimation(Color glowColor)
	{
		edgeGlow.gameObject.SetActive(true);
		edgeGlow.color = glowColor;

		var sequence = DOTween.Sequence();

		sequence.Append(edgeGlow.transform.DOScale(1.5f, 0.5f))
		.Join(DOTween.To(() => edgeGlow.alpha, a => edgeGlow.alpha = a, 0f, 0.5f).SetEase(Ease.InQuad))
		.SetId(this)
		.OnComplete(() =>
		{
			edgeGlow.gameObject.SetActive(false);
			// Killing from OnComplete runs OnKill, which restores white colour and full alpha so
			// the next play starts visible.
			sequence.Kill(false);
		})
		.OnKill(() =>
		{
			edgeGlow.gameObject.SetActive(false);
			edgeGlow.color = Color.white;
			edgeGlow.alpha = 1f;
		})
		.SetAutoKill()
		.Play();
	}

	public void PlayMoveTileAnimation()
	{
		// Depths 15 and 16 keep the growing overlay and its glow above the surrounding sprites
		// while it expands.
		moveTile.depth = 15;
		moveGlow.gameObject.SetActive(true);
		moveGlow.depth = 16;
		moveGlow.color = moveGlowColor;
		PlayGlowEdgeAnimation(moveGlowColor);

		var sequence = DOTween.Sequence();

		sequence.Append(moveTile.transform.DOScale(1.5f, 0.5f))
		.Join(DOTween.To(() => moveTile.alpha, a => moveTile.alpha = a, 0f, 0.5f).SetEase(Ease.InQuad))
		.AppendCallback(() =>
		{
			// Puts depth, alpha and scale back before SetTileType hides the overlay, so a later
			// Move tile appears at normal size.
			moveTile.depth = 0;
			moveGlow.depth = 0;
			moveGlow.gameObject.SetActive(false);
			moveGlow.color = Color.white;
			moveTile.alpha = 1f;
			moveTile.transform.localScale = Vector3.one;
			SetTileType(TileType.Normal);
		})
		.SetAutoKill()
		.Play();
	}

	public void PlayValueUpTileAnimation()
	{
		valueUpTile.depth = 15;
		valueUpGlow.gameObject.SetActive(true);
		valueUpGlow.depth = 16;
		valueUpGlow.color = valueGlowColor;
		PlayGlowEdgeAnimation(valueGlowColor);

		var sequence = DOTween.Sequence();

		sequence.Append(valueUpTile.transform.DOScale(1.5f, 0.5f))
		.Join(DOTween.To(() => valueUpTile.alpha, a => valueUpTile.alpha = a, 0f, 0.5f).SetEase(Ease.InQuad))
		.OnComplete(() =>
		{
			// Same restore as the move animation, here run from OnComplete rather than an appended
			// callback.
			valueUpTile.depth = 0;
			valueUpGlow.depth = 0;
			valueUpGlow.gameObject.SetActive(false);
			valueUpGlow.color = Color.white;
			valueUpTile.alpha = 1f;
			valueUpTile.transform.localScale = Vector3.one;
			SetTileType(TileType.Normal);
		})
		.SetAutoKill()
		.Play();
	}
}
