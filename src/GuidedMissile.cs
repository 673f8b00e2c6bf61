/*
 * Flies a pooled missile from a caster block to one enemy, hits it for its stored value and
 * returns it to the pool. Play puts the missile at the caster and moves the transform along a
 * randomly bowed Catmull-Rom path with DOTween. PlayFever flies the same kind of path faster,
 * starting from wherever the missile already is, and Play2 instead aims the sprite and tweens the
 * rigidbody velocity. Every launch starts FireAnim, which hands over to FireLoopAnim for an
 * endless exhaust flicker. mCaster, mTarget and Value must be set before a launch, and OnDisable
 * resets tweens and sprites so a reused instance starts clean.
 */
#define USE_FBLOG
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuidedMissile : MonoBehaviour
{
    [SerializeField]
    private UILabel valueLabel;
    [SerializeField]
    private Rigidbody2D rigidbody2D;
    [SerializeField]
    private Transform fireParent;

    public Block mCaster;
    public Enemy mTarget;
    [SerializeField]
    private float speed = 1;

    /// <summary>
    /// Setting the value also rewrites the label, so the number shown and the damage passed to Hit
    /// always match.
    /// </summary>
    public int Value
    {
        get
        {
            return mValue;
        }
        set
        {
            mValue = value;
            valueLabel.text = mValue.ToString();
        }
    }
    private Vector2 Velocity
    {
        get
        {
            return rigidbody2D.velocity;
        }
        set
        {
            rigidbody2D.velocity = value;
        }
    }

    private List<UISprite> bodys = new List<UISprite>();
    private List<UISprite> fires = new List<UISprite>();

    private int mValue;
    TrailRenderer trail;
    public TrailRenderer SelfTrail
    {
        get
        {
            if (trail == null)
            {
                trail = GetComponentInChildren<TrailRenderer>();
            }
            return trail;
        }
    }

    bool isFlying;
    Vector2 orgVelocity;

    /// <summary>
    /// Collects every child of fireParent as a hidden exhaust frame. FireLoopAnim later indexes 6
    /// and 7, so the parent needs at least eight children.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < fireParent.childCount; ++i)
        {
            UISprite sprite = fireParent.GetChild(i).GetComponent<UISprite>();
            sprite.gameObject.SetActive(false);
            fires.Add(sprite);
        }
    }

    void OnDisable()
    {
        // Passing false kills every tween targeted at this missile without running its OnComplete,
        // so a missile disabled mid-flight never hits or explodes later. Unity also stops the
        // object's coroutines on deactivation, which ends FireLoopAnim.
        DOTween.Kill(this, false);

        for (int i = 0; i < bodys.Count; ++i)
        {
            UISprite sprite = bodys[i];
            sprite.gameObject.SetActive(false);
        }
        // Awake runs only once per instance, so hiding the exhaust frames here is what resets a
        // pooled missile before its next launch.
        for (int i = 0; i < fires.Count; ++i)
        {
            UISprite sprite = fires[i];
            sprite.gameObject.SetActive(false);
        }
    }
    public void Play2()
    {
        GameSceneSound.Instance.playSound(EGameSceneSound.MissileFire);
        
        transform.position = mCaster.transform.position;
        Vector3 dir = (mTarget.TargetPos - mCaster.transform.position).normalized;

        float offsetX = mTarget.TargetPos.x - mCaster.transform.position.x;
        float offsetY = mTarget.TargetPos.y - mCaster.transform.position.y;
        // Atan2 gives the angle from the +x axis, and subtracting 90 turns the sprite's up axis
        // toward the target. For a target straight above, Atan2(1, 0) is 90, so the Z rotation is
        // 0.
        float rotateZ = Mathf.Atan2(offsetY, offsetX) * Mathf.Rad2Deg;
        transform.localEulerAngles = new Vector3(0, 0, rotateZ - 90);

        StartCoroutine(FireAnim());

        // Accelerates the body to 2.5 times the caster-to-target offset over 0.8 s. The InCirc
        // ease starts slowly, so the missile lingers near the caster at first.
        DOTween.To(() =>
        {
            return rigidbody2D.velocity;
        }, velocity =>
        {
            Velocity = velocity;
        }, new Vector2(offsetX, offsetY) * 2.5f, 0.8f).SetEase(Ease.InCirc).SetTarget(this);
    }

    public void Play()
    {
        Singleton<RecordManager>.Instance.totalFireMissileCnt++;

        GameSceneSound.Instance.playSound(EGameSceneSound.MissileFire);

        transform.position = mCaster.transform.position;
        // Cleared after the teleport so the trail doesn't draw a streak from where the pooled
        // object last was.
        SelfTrail.Clear();
        StartCoroutine(FireAnim());

        var vDistance = mTarget.TargetPos - mCaster.transform.position;
        var distance = vDistance.magnitude;
        vDistance.Normalize();
        // Crossing the direction with +z gives the in-plane perpendicular; for example, direction
        // (1,0,0) gives (0,-1,0). The coin flip picks which side the path bows to.
        var vCross = Vector3.Cross(vDistance, Vector3.forward).normalized;
        if (UnityEngine.Random.Range(0, 2) == 0) {
            vCross = -vCross;
        }
        var fRandom = UnityEngine.Random.Range(0.5f, 2f);
        // The four control points sit at 20%, 40%, 60% and 80% of the way, pushed sideways by 0.1,
        // 0.15, 0.15 and 0.1 of the distance times fRandom. With distance 2 and fRandom 1, pos01
        // is 0.4 along and 0.2 aside, and pos02 is 0.8 along and 0.3 aside.
        var pos01 = mCaster.transform.position + vDistance * (distance * 0.2f) + vCross * (distance * 0.1f * fRandom);
        var pos02 = mCaster.transform.position + vDistance * (distance * 0.4f) + vCross * (distance * 0.15f * fRandom);
        var pos03 = mCaster.transform.position + vDistance * (distance * 0.6f) + vCross * (distance * 0.15f * fRandom);
        var pos04 = mCaster.transform.position + vDistance * (distance * 0.8f) + vCross * (distance * 0.1f * fRandom);

        var aryPath = new Vector3[] { pos01, pos02, pos03, pos04, mTarget.TargetPos };
        // Flight time grows with distance: dividing by 0.9090909 gives about 1.1 s per unit, so a
        // distance of 2 takes about 2.2 s.
        var fTime = distance / 0.9090909f;
        transform
            .DOPath(aryPath, fTime, PathType.CatmullRom, PathMode.TopDown2D)
            .SetLookAt(0.01f, forwardDirection: Vector3.forward, up: Vector3.right)
            .SetEase(Ease.InSine).SetTarget(this).OnComplete(() => {
                // The hit is applied here rather than by collision, so the target is hit once on
                // arrival; as in the fever variant, only an active target takes it.
                if (mTarget.gameObject.activeSelf) {
                    mTarget.Hit(mValue);
                }
                GameSceneSound.Instance.playSound(EGameSceneSound.MissileExplosion);
                SceneSingleton<EffectManager>.Instance.PlayMissileExplosionParticle(this.transform.position);
                SceneSingleton<MissileManager>.Instance.RemoveMissile(this.gameObject);
                GameObjectPool.Destroy(this.gameObject);
            });
    }

    public void PlayFever()
    {
        GameSceneSound.Instance.playSound(EGameSceneSound.MissileFire);
        StartCoroutine(FireAnim());

        // Starts from the current position rather than the caster, so the caller must place the
        // missile first. The record counter and trail clear done in Play are not done here.
        var vDistance = mTarget.TargetPos - transform.position;
        var distance = vDistance.magnitude;
        vDistance.Normalize();
        var vCross = Vector3.Cross(vDistance, Vector3.forward).normalized;
        if (UnityEngine.Random.Range(0, 2) == 0) {
            vCross = -vCross;
        }
        var fRandom = UnityEngine.Random.Range(0.5f, 2f);
        var pos01 = transform.position + vDistance * (distance * 0.2f) + vCross * (distance * 0.1f * fRandom);
        var pos02 = transform.position + vDistance * (distance * 0.4f) + vCross * (distance * 0.15f * fRandom);
        var pos03 = transform.position + vDistance * (distance * 0.6f) + vCross * (distance * 0.15f * fRandom);
        var pos04 = transform.position + vDistance * (distance * 0.8f) + vCross * (distance * 0.1f * fRandom);

        var aryPath = new Vector3[] { pos01, pos02, pos03, pos04, mTarget.TargetPos };
        // This works out to about 0.7 s per unit, so a distance of 2 takes about 1.4 s, with
        // InQuad easing in place of InSine.
        var fTime = distance / 1.4285715f;
        transform
            .DOPath(aryPath, fTime, PathType.CatmullRom, PathMode.TopDown2D)
            .SetLookAt(0.01f, forwardDirection: Vector3.forward, up: Vector3.right)
            .SetEase(Ease.InQuad).SetTarget(this).OnComplete(() => {
                if (mTarget.gameObject.activeSelf) {
                    mTarget.Hit(mValue);
                }
                GameSceneSound.Instance.playSound(EGameSceneSound.MissileExplosion);
                SceneSingleton<EffectManager>.Instance.PlayMissileExplosionParticle(this.transform.position);
                SceneSingleton<MissileManager>.Instance.RemoveMissile(this.gameObject);
                GameObjectPool.Destroy(this.gameObject);
            });
    }

    private void SetVelocity(Vector2 _velocity)
    {
        Velocity = _velocity;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        var enemy = collision.GetComponent<Enemy>();
        // Only the assigned target reacts, and any other enemy the trigger crosses is passed
        // through.
        if (enemy != null && enemy == mTarget)
        {
            enemy.Hit(mValue);
            GameSceneSound.Instance.playSound(EGameSceneSound.MissileExplosion);
            SceneSingleton<EffectManager>.Instance.PlayMissileExplosionParticle(this.transform.position);
            SceneSingleton<MissileManager>.Instance.RemoveMissile(this.gameObject);
            GameObjectPool.Destroy(this.gameObject);
        }
    }

    IEnumerator FireAnim()
    {
        // Shows the frames one after another at 0.1 s each. The next frame is switched on one
        // frame before the previous one is hidden, so there is never a blank frame, and the last
        // frame stays on when the loop takes over.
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
        // Alternates frames 6 and 7 every 0.15 s. The loop has no exit, so it runs until the
        // coroutine is stopped.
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
