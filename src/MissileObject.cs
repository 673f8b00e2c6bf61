/*
 * A straight-up missile that launches itself each time it is enabled, which suits pooled reuse.
 * OnEnable resets the exhaust frames, starts the upward velocity tween and the exhaust animation,
 * and clears the trail. It hits the first enemy it touches whose wave matches TargetWave and that
 * isn't already marked to die, then removes itself from MissileManager and the pool. OnDisable
 * kills its tweens and announces the disable through NotificationCenter.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissileObject : MonoBehaviour {
	public UILabel valueLabel;
	[SerializeField] private Transform fireParent;

	private Rigidbody2D mRigidbody;
	public Rigidbody2D GetRigidbody
	{
		get
		{
			if (mRigidbody == null)
				mRigidbody = GetComponent<Rigidbody2D>();
			return mRigidbody;
		}
	}

	private Vector2 mVelocity;
	public Vector2 Velocity
	{
		set
		{
			mVelocity = value;
			GetRigidbody.velocity = mVelocity;
		}
	}

	private List<UISprite> bodys = new List<UISprite>();
	private List<UISprite> fires = new List<UISprite>();

	private int mValue;
	public int Value
	{
		set
		{
			mValue = value;
			valueLabel.text = mValue.ToString();
		}
	}

	[SerializeField] private int mTargetWave;
	public int TargetWave
	{
		set
		{
			mTargetWave = value;
		}
	}

	TrailRenderer trail;
	public TrailRenderer SelfTrail
	{
		get
		{
			if (trail == null) {
				trail = GetComponentInChildren<TrailRenderer>();
			}
			return trail;
		}
	}

	void Awake()
	{
		for (int i = 0; i < fireParent.childCount; ++i)
		{
			UISprite sprite = fireParent.GetChild(i).GetComponent<UISprite>();
			sprite.gameObject.SetActive(false);
			fires.Add(sprite);
		}
	}
	/// <summary>
	/// Unity runs Awake before the first OnEnable, so the fires list is already filled when it is
	/// reset here.
	/// </summary>
	void OnEnable()
	{
		for (int i = 0; i < bodys.Count; ++i)
		{
			UISprite sprite = bodys[i];
			sprite.gameObject.SetActive(false);
		}
		for (int i = 0; i < fires.Count; ++i)
		{
			UISprite sprite = fires[i];
			sprite.gameObject.SetActive(false);
		}

		Fire();
		StartCoroutine(FireAnim());
		SelfTrail.Clear();
	}
	void OnDisable()
	{
		// Killing without completing stops the launch tween of a missile removed mid-flight. The
		// notification is skipped when there is no notification center instance.
		DOTween.Kill(this, false);

		var n = SceneSingleton<NotificationCenter>.Instance;
        if (n != null) {
            var dict = new Dictionary<string, object>();
            dict.Add("missile", this);
            n.PostNotification(Message.MissileObject_Disable, dict);
        }
    }

	void Fire()
	{
		Singleton<RecordManager>.Instance.totalFireMissileCnt++;

		Vector2 velocity = Vector2.zero;
		Vector2 accel = new Vector2(0, 2.5f);
		// The body starts at rest and accelerates upward: to 3 units/s in 0.4 s during fever time,
		// otherwise to 2.5 units/s in 0.8 s with a slower start.
		Velocity = Vector2.zero;

		if (SceneSingleton<GameManager>.Instance.CurrentState == eGameState.FeverTime) {
			DOTween.To(() =>
			{
				// Velocity has no getter, so the tween reads the cached mVelocity, which the
				// setter keeps in step with the body.
				return mVelocity;
			}, vel =>
			{
				Velocity = vel;
			}, new Vector2(0, 3f), 0.4f).SetEase(Ease.InSine).SetTarget(this);
		} else {
			DOTween.To(() =>
			{
				return mVelocity;
			}, vel =>
			{
				Velocity = vel;
			}, new Vector2(0, 2.5f), 0.8f).SetEase(Ease.InCirc).SetTarget(this);
		}
	}
	private void SetVelocity(Vector2 _velocity)
	{
		Velocity = _velocity;
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		var enemy = collision.GetComponent<Enemy>();
		if (enemy != null)
		{
			// Enemies of other waves and enemies already doomed are ignored, so the missile flies
			// on toward a valid target instead of being spent.
			if (enemy.mWave != mTargetWave)
			{
				return;
			}
			if (enemy.IsWillBeDead) {
				return;
			}
			enemy.Hit(mValue);
			GameSceneSound.Instance.playSound(EGameSceneSound.MissileExplosion);
			SceneSingleton<EffectManager>.Instance.PlayMissileExplosionParticle(this.transform.position);
			RemoveMissile();
		}
	}

	public void RemoveMissile()
	{
		SceneSingleton<MissileManager>.Instance.RemoveMissile(this.gameObject);
		GameObjectPool.Destroy(this.gameObject);
	}
	IEnumerator FireAnim()
	{
		WaitForSeconds wait = new WaitForSeconds(0.1f);

		UISprite preSprite = null;
		for (int i = 0; i < fires.Count; ++i)
		{
			UISprite sprite = fires[i];
			sprite.gameObject.SetActive(true);
			yield return null;
			if (preSprite != null)
			{
				preSprite.gameObject.SetActive(false);
			}
			preSprite = sprite;
			yield return wait;
		}

		StartCoroutine(FireLoopAnim());
	}
	IEnumerator FireLoopAnim()
	{
		WaitForSeconds wait = new WaitForSeconds(0.15f);
		// Needs at least eight exhaust frames. It flips frames 6 and 7 every 0.15 s until the
		// coroutine stops.
		fires[6].gameObject.SetActive(true);
		fires[7].gameObject.SetActive(false);
		while (true)
		{
			fires[7].gameObject.SetActive(false);
			fires[6].gameObject.SetActive(true);
			yield return wait;
			fires[6].gameObject.SetActive(false);
			fires[7].gameObject.SetActive(true);
			yield return wait;
		}
	}
}
