/*
 * Enemy is a Unity component for one enemy whose numeric value is shown on a label and lowered by
 * Hit. Set loads an EnemyData record and resets the counters. Each hit sends notifications, shakes
 * the camera and plays either a hit flash or a death sequence. On a lethal hit the enemy adds
 * itself to EnemyManager's list of dying enemies, and DeadAnimEnd later hands it to the tomb and
 * returns it to the pool. Tweens are tagged with this component, so Reset, which runs on disable,
 * can complete them and stop coroutines before the object is reused.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Enemy : MonoBehaviour
{
	/// <summary>
	/// Set to Idle on enable, Hit on every accepted hit and Dead on a lethal one; the hit flash's
	/// end callback sets it back to Idle.
	/// </summary>
	public Enemy.State curState;

	public UISprite sprite;
	public UILabel label;
	[SerializeField] private GameObject moveAnimation;
	[SerializeField] private GameObject shakeObj;
	[SerializeField] private Transform root;
	[SerializeField] private GameObject damageFontPosition;

	public UISprite eyes;

	[SerializeField] private UISprite glow;

	[Space(7)]
	[SerializeField] private EnemyData enemyData;

	[SerializeField]
	private int mValue;

	/// <summary>
	/// Writing through the property also rewrites the label, so the label shows the new value after
	/// every assignment.
	/// </summary>
	public int Value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			label.text = mValue.ToString();
		}
	}

	public bool isBoss;

	[SerializeField] private bool hasDeadAnim;

	public int mWave;

	public bool isMoveSide;

	private Animator animator;

	/// <summary>
	/// Fetched once and cached; it can stay null, so callers check it before playing states.
	/// </summary>
	public Animator SelfAnimator
	{
		get
		{
			if (animator == null)
			{
				animator = GetComponent<Animator>();
			}

			return animator;
		}
	}

	public EnemyData Enemy_Data
	{
		get { return enemyData; }
	}

	[Tooltip("목표로 지정 되었을 때 타겟 지점이 될 위치")]
	[SerializeField] private Transform targetTrans;
	public Vector3 TargetPos
	{
		get
		{
			if (targetTrans == null)
			{
				return transform.position;
			}
			else
			{
				return targetTrans.position;
			}
		}
	}

	public Transform ShakeObjTransform
	{
		get
		{
			if (shakeObj != null)
			{
				return shakeObj.transform;
			}
			else
			{
				return transform;
			}
		}
	}

	/// <summary>
	/// Falls back from root to shakeObj to this transform; the scale shakes and SetLocalPosition
	/// act on whichever is found.
	/// </summary>
	public Transform Root
	{
		get
		{
			if (root != null)
			{
				return root;
			}
			else if (shakeObj != null)
			{
				return shakeObj.transform;
			}
			else
			{
				return transform;
			}
		}
	}

	private BoxCollider2D boxCollider2D;

	private BoxCollider2D boxCollider;

	public BoxCollider2D SelfBoxCollider2D
	{
		get
		{
			if (boxCollider2D == null)
			{
				boxCollider2D = GetComponent<BoxCollider2D>();
			}

			return boxCollider2D;
		}
	}

	public GameObject DamageFontPosition
	{
		get
		{
			if (damageFontPosition == null)
			{
				return Root.gameObject;
			}
			else
			{
				return damageFontPosition;
			}
		}
	}

	public bool isMove;

	public Vector2 location;

	private EnemyTile currentTile;
	protected int moveCount;
	protected int hitCount;

	private bool isWillBeDead;

	public bool IsWillBeDead
	{
		get { return isWillBeDead; }
	}

	/// <summary>
	/// Rebuilt on every read by walking aroundRightTile from currentTile; a count of 3 starting at
	/// tile A gives [A, A right, A right right]. A count outside 1 to 4 leaves every slot null.
	/// </summary>
	public EnemyTile[] TileArr
	{
		get
		{
			EnemyTile[] tileArr = new EnemyTile[Enemy_Data.Count_Of_Tile_Occupying];
			if (Enemy_Data.Count_Of_Tile_Occupying == 1)
			{
				tileArr[0] = currentTile;
			}
			else if (Enemy_Data.Count_Of_Tile_Occupying == 2)
			{
				tileArr[0] = currentTile;
				tileArr[1] = currentTile.aroundRightTile;
			}
			else if (Enemy_Data.Count_Of_Tile_Occupying == 3)
			{
				tileArr[0] = currentTile;
				tileArr[1] = currentTile.aroundRightTile;
				tileArr[2] = currentTile.aroundRightTile.aroundRightTile;
			}
			else if (Enemy_Data.Count_Of_Tile_Occupying == 4)
			{
				tileArr[0] = currentTile;
				tileArr[1] = currentTile.aroundRightTile;
				tileArr[2] = currentTile.aroundRightTile.aroundRightTile;
				tileArr[3] = currentTile.aroundRightTile.aroundRightTile.aroundRightTile;
			}

			return tileArr;
		}
	}

	/// <summary>
	/// Builds the whole array only to return its first entry, which is currentTile for counts 1 to
	/// 4.
	/// </summary>
	public EnemyTile CurrentTile
	{
		get
		{
			if (TileArr.Length > 0)
			{
				return TileArr[0];
			}

			return null;
		}
	}

	private Sequence hitSequence;
	private Sequence deadSequence;

	private Color deadGlowColor1;
	private Color deadGlowColor2;
	
	private int orgValue;

	public int OriginValue
	{
		get { return orgValue; }
	}

	/// <summary>
	/// Init hides the glow, move effect and eyes before the first frame; the two dead glow colors
	/// are built here for the lethal-hit tween.
	/// </summary>
	private void Awake()
	{
		boxCollider = GetComponent<BoxCollider2D>();
		label.color = Color.white;
		Init();
		deadGlowColor1 = new Color(255 / 255f, 241 / 255f, 82 / 255f);
		deadGlowColor2 = new Color(29 / 255f, 66 / 255f, 255 / 255f);
	}

	private void OnEnable()
	{
		if (SelfAnimator != null)
		{
			SelfAnimator.Play("Idle");
		}

		curState = State.Idle;
	}

	/// <summary>
	/// Clears tweens, coroutines, counters and the shake offset, so a pooled instance comes back in
	/// its starting state.
	/// </summary>
	private void OnDisable()
	{
		Reset();
	}


	void SetTweens()
	{
		hitSequence = DOTween.Sequence();
		hitSequence
			.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, Color.red, 0.06f))
			.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, Color.yellow, 0.06f))
			.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, Color.red, 0.06f))
			.Append(DOTween.To(() => { return glow.alpha; }, a => glow.alpha = a, 0, 0.1f))
			.AppendCallback(() =>
			{
				glow.gameObject.SetActive(false);
			});
		
		deadSequence = DOTween.Sequence();
		deadSequence 
			.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, deadGlowColor1, 0.2f))
			.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, deadGlowColor2, 0.2f))
			.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, deadGlowColor1, 0.2f))
			.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, Color.white, 0.2f));
	}

	private void Init()
	{
		if (glow != null)
		{
			glow.alpha = 0f;
			glow.color = Color.white;
			glow.gameObject.SetActive(false);
		}

		if (moveAnimation != null)
		{
			moveAnimation.SetActive(false);
		}
		if (eyes != null)
		{
			eyes.gameObject.SetActive(false);
		}
	}

	private void Reset()
	{
		// Completing rather than just killing runs the pending callbacks, such as the hit flash
		// hiding the glow, before Init resets the overlays.
		DG.Tweening.DOTween.Kill(this, true);
		StopAllCoroutines();
		
		Init();
		moveCount = 0;
		hitCount = 0;
		isWillBeDead = false;
		if (shakeObj != null)
		{
			shakeObj.transform.localPosition = Vector3.zero;
			shakeObj.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Loads value and counters but leaves the glow, tweens and coroutines alone; those are cleared
	/// by Reset.
	/// </summary>
	public void Set(EnemyData _enemyData)
	{
		enemyData = _enemyData;
		Value = enemyData.Value;
		orgValue = Value;
		moveCount = 0;
		hitCount = 0;
		isWillBeDead = false;
		if (shakeObj != null)
		{
			shakeObj.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Once a lethal hit has set isWillBeDead, later hits return at once. For example, Value 5 with
	/// damage 7 clamps to 0 and takes the death branch.
	/// </summary>
	public void Hit(int damage)
	{
		if (isWillBeDead)
		{
			return;
		}

		if (Value - damage <= 0)
		{
			Value = 0;
		}
		else
		{
			Value = Value - damage;
		}

		// The message carries the damage passed in, not the amount removed: 7 in the example
		// above, even though only 5 remained.
		var dic = new Dictionary<string, object>();
		dic.Add("damage", damage);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Enemy_Hit, dic);

		hitCount++;
		curState = State.Hit;
		SceneSingleton<UIManager>.Instance.Damage(DamageFontPosition, -damage);
		// Completes an earlier hit's shake first, so the camera is back at its place before this
		// shake starts from there.
		Utility.MainCamera.DOKill(true);
		Vector3 orgPos = Utility.MainCamera.transform.position;
		
		// A 0.3 s shake with strength 10, vibrato 25 and randomness 90.
		Utility.MainCamera.DOShakePosition(0.3f, 10f, 25, 90f);
		Singleton<RecordManager>.Instance.hitMissileCnt++;
		if (Value > 0)
		{
			if (shakeObj != null)
			{
				StartCoroutine(HitShake());
			}
			if (SelfAnimator != null)
			{
				SelfAnimator.Play("Hit");
			}

			// Completing the previous flash runs its callback, which hides the glow, so the glow
			// is switched on again below.
			hitSequence.Kill(true);
			
			glow.gameObject.SetActive(true);
			// The new flash is three 0.06 s color steps and a 0.1 s fade, about 0.28 s in total;
			// SetTarget(this) lets Reset find it.
			hitSequence = DOTween.Sequence();
			hitSequence.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, Color.red, 0.06f))
				.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, Color.yellow, 0.06f))
				.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, Color.red, 0.06f))
				.Append(DOTween.To(() => { return glow.alpha; }, a => glow.alpha = a, 0, 0.1f))
				.AppendCallback(() =>
				{
					glow.gameObject.SetActive(false);
					curState = State.Idle;
				})
				.SetTarget(this);
		}
		else if (Value <= 0)
		{
			// Finishes a running hit flash first, so its end callback cannot set Idle or hide the
			// glow during the death.
			hitSequence.Kill(true);
			curState = State.Dead;
			isWillBeDead = true;

			// The enemy is registered before the death notification is sent.
			SceneSingleton<EnemyManager>.Instance.deadAnimatingEnemies.Add(this);

			var tempDic = new Dictionary<string, object>();
			tempDic.Add("enemy", this);
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Enemy_Dead, tempDic);
			
			// With a death animation, the Animator plays Dead while the glow cycles through four
			// 0.2 s color steps, about 0.8 s. Without an Animator, this branch shows nothing.
			if (hasDeadAnim)
			{
				if (SelfAnimator != null)
				{
					SelfAnimator.Play("Dead");
					hitSequence.Kill(true);

					glow.gameObject.SetActive(true);
					deadSequence = DOTween.Sequence();
					deadSequence
						.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, deadGlowColor1, 0.2f))
						.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, deadGlowColor2, 0.2f))
						.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, deadGlowColor1, 0.2f))
						.Append(DOTween.To(() => { return glow.color; }, color => glow.color = color, Color.white, 0.2f))
						.SetTarget(this);
				}
			}
			else
			{
				// Without a death animation, any running Root tween is completed and the scale is
				// reset, so the 0.5 s death shake starts from unit scale.
				Root.DOKill(true);
				Root.localScale = Vector3.one;
				Root.DOShakeScale(0.5f, 1, 40, 90f)
					.SetId(this)
					.OnComplete(() =>
					{
						Root.localScale = Vector3.one;
					});
				StartCoroutine(NormalEnemyDeadAnimation());
			}
		}
	}

	/// <summary>
	/// Passes the enemy to EnemyManager's tomb first, then gives the GameObject back to the pool.
	/// </summary>
	private void DeadAnimEnd()
	{
		SceneSingleton<EnemyManager>.Instance.GoToTomb(this);
		GameObjectPool.Destroy(gameObject);
	}

	/// <summary>
	/// Counts actions through moveCount; subclasses can override it to add behavior.
	/// </summary>
	public virtual void CheckAction()
	{
		moveCount++;
	}

	public void SetLocation(Vector2 location)
	{
		Vector3 before = this.location;
		this.location = location;
	}

	/// <summary>
	/// Also copies the tile's location, so location and TileArr stay in step.
	/// </summary>
	public void SetTile(EnemyTile tile)
	{
		this.currentTile = tile;
		this.location = tile.location;
	}

	public void MoveAnimtion()
	{
		if (moveAnimation != null)
		{
			moveAnimation.SetActive(true);
			StartCoroutine(MoveAnimationCoroutine());
		}

		if (SelfAnimator != null)
		{
			SelfAnimator.Play("Attack");
		}
	}

	public void SetSprite(string spriteName)
	{
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
	}

	public void BossDeadExplosion()
	{
		SceneSingleton<EffectManager>.Instance.PlayBossExplosionEffect(this);
	}

	/// <summary>
	/// Each fade leg is a quarter of the 0.5 s, so the ping-pong pulses about twice before the
	/// object is hidden.
	/// </summary>
	IEnumerator MoveAnimationCoroutine()
	{
		var moveAnimDuration = 0.5f;
		
		moveAnimation.GetComponent<UISprite>().alpha = 0;
		var tweenAlpha = TweenAlpha.Begin(moveAnimation, moveAnimDuration / 4f, 1, 0);
		tweenAlpha.style = UITweener.Style.PingPong;
		yield return new WaitForSeconds(moveAnimDuration);
		moveAnimation.SetActive(false);
	}

	/// <summary>
	/// Lerp clamps its factor to 1, and the last assignment sets the goal exactly. With t of 0, the
	/// factor is infinite, so the first pass already lands on the goal.
	/// </summary>
	IEnumerator ColorLerp(UISprite _sprite, Color goal, float t)
	{
		float stack = 0;
		var start = _sprite.color;
		while (stack <= t)
		{
			stack += Time.deltaTime;
			_sprite.color = Color.Lerp(start, goal, stack / t);
			yield return null;
		}
		_sprite.color = goal;
	}

	/// <summary>
	/// Fades the glow in over 0.15 s, freezes the animation, then runs four 0.2 s color lerps one
	/// after another, about 0.8 s, before the explosion effect. StopAllCoroutines in Reset ends it
	/// early.
	/// </summary>
	IEnumerator NormalEnemyDeadAnimation()
	{
		glow.gameObject.SetActive(true);
		glow.alpha = 0;
		DOTween.To(() => { return glow.alpha; }, a => glow.alpha = a, 1, 0.15f).SetId(this).Play();
		if (SelfAnimator != null)
		{
			SelfAnimator.Play("Stop");
		}

		var yellow = new Color(255 / 255f, 241 / 255f, 82 / 255f);
		var blue = new Color(29 / 255f, 66 / 255f, 255 / 255f);

		yield return StartCoroutine(ColorLerp(glow, yellow, 0.2f));
		yield return StartCoroutine(ColorLerp(glow, blue, 0.2f));
		yield return StartCoroutine(ColorLerp(glow, yellow, 0.2f));
		yield return StartCoroutine(ColorLerp(glow, Color.white, 0.2f));
		SceneSingleton<EffectManager>.Instance.PlayNormalEnemyExplosionEffect(this);
	}

	/// <summary>
	/// Waits one frame after the completed tween and the scale reset, then starts a 0.3 s shake
	/// that restores unit scale when it finishes.
	/// </summary>
	IEnumerator HitShake()
	{
		Root.DOKill(true);
		Root.localScale = Vector3.one;
		yield return null;
		Root.DOShakeScale(0.3f, 0.5f, 30, 90f)
			.SetId(this)
			.OnComplete(() =>
			{
				Root.localScale = Vector3.one;
			});
	}

	/// <summary>
	/// Expects "x,y", so "12.5,-3" puts Root at (12.5, -3). Text after a second comma is ignored,
	/// and fewer than two parts throws.
	/// </summary>
	public void SetLocalPosition(string prams)
	{
		string[] temp = prams.Split(',');
		float x = float.Parse(temp[0]);
		float y = float.Parse(temp[1]);
		Root.localPosition = new Vector2(x, y);
	}

	/// <summary>
	/// Skill is never assigned in this class.
	/// </summary>
	public enum State
	{
		Idle,
		Hit,
		Skill,
		Dead,
	}
}
