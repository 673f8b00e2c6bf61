/*
 * Fires a laser from the caster's fire point at the target tile and destroys the block on it. Play
 * builds one tween sequence: the laser grows while the trail flies to the tile. On arrival,
 * Explosion damages, removes and pools the block and sets the caster idle. The laser then shrinks,
 * and the skill sends EnemySkill_End and returns itself to the pool.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class BlockKillSkill : EnemySkill
{
	[SerializeField]
	private Transform LaserAim;
	[SerializeField]
	private Transform LaserStartTrans;
	[SerializeField]
	private TrailRenderer trail;
	[SerializeField]
	private AnimationCurve trailCurve;

	private Sequence skillSq;

	public override void Play()
	{
		transform.position = mCaster.SkillFirePosition.position;
		trail.Clear();
		Vector3 dirVec = (mTarget.transform.position - transform.position);
		// Atan2 gives the angle from +x, and the extra 90 degrees turns the local negative y axis
		// toward the target; a target straight to the right gives 0 + 90 = 90.
		float angle = Mathf.Atan2(dirVec.y, dirVec.x) * Mathf.Rad2Deg + 90f;
		LaserAim.localEulerAngles = new Vector3(0f, 0f, angle);
		GameSceneSound.Instance.playSound(EGameSceneSound.BossC_LaserSkill);
		// Starts at zero width on x so the first step of the sequence can grow the laser out to
		// full length.
		LaserAim.localScale = new Vector3(0f, 1f);
		trail.transform.localPosition = Vector3.zero;
		trail.widthMultiplier = 0f;
		skillSq = DOTween.Sequence();
		skillSq.Append(LaserAim.DOScaleX(1f, 0.15f))
			.Join(trail.transform.DOMove(mTarget.transform.position, 0.15f).OnComplete(() => 
			{
				SceneSingleton<EffectManager>.Instance.PlayBlockKillSkillEffect(trail.transform.position, 0.68f);
				Explosion();
			}))
			.Join(DOTween.To(() => trail.widthMultiplier, (float w) => trail.widthMultiplier = w, 0.2f, 0.15f))
			.AppendInterval(0.15f)
			.Append(DOTween.To(() => trail.widthMultiplier, (float w) => trail.widthMultiplier = w, 0f, 0.15f).SetDelay(0.35f))
			.Join(LaserAim.DOScaleX(0f, 0.15f)).AppendCallback(()=>
			{
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EnemySkill_End);
				GameObjectPool.Destroy(gameObject);
			});
	}

	public override void End()
	{
		mCaster.curState = Enemy.State.Idle;
	}

	private void ThrowEnd()
	{
		StartCoroutine(WaitNEffectOn());
	}

	private void Explosion()
	{
		// block damaged
		SceneSingleton<UIManager>.Instance.Damage(mTarget.CurrentBlock.gameObject, -mTarget.CurrentBlock.Num);
		// block destroy
		SceneSingleton<BlockManager>.Instance.RemoveActiveBlock(mTarget.CurrentBlock);
		GameObjectPool.Destroy(mTarget.CurrentBlock.gameObject);
		mTarget.MakeEmpty();	
		End();
	}

	
	private IEnumerator WaitNEffectOn()
	{
		yield return new WaitForSeconds(0.2f);
		Explosion();
	}

}
