/*
 * Throws the skill object from the caster's fire point to the target tile over throwDuration. It
 * then puts swamp on the blocks in the 3×3 area around that tile, ends the skill and pools itself.
 */
using DG.Tweening;
using UnityEngine;

public class SwampSkill : EnemySkill
{
	private Vector2[] explosionArea = new Vector2[]
	{
		new Vector2(-1, 1),	new Vector2(0, 1),	new Vector2(1, 1),
		new Vector2(-1, 0), new Vector2(0, 0),	new Vector2(1, 0),
		new Vector2(-1, -1),new Vector2(0,-1),	new Vector2(1,-1),
	};

	public override void Play()
	{
		transform.position = mCaster.SkillFirePosition.position;
		transform.DOMove(mTarget.transform.position, throwDuration).OnComplete(Explosion);
	}

	public override void End()
	{
		mCaster.curState = Enemy.State.Idle;
	}

	private void Explosion()
	{
		foreach(var area in explosionArea)
		{
			Tile areaTile = SceneSingleton<TileManager>.Instance.GetTile(mTarget.location + area);
			// Tiles that are null or empty are skipped, so only blocks get swamp.
			if(areaTile != null && !areaTile.IsEmpty)
			{
				areaTile.CurrentBlock.swamp.gameObject.SetActive(true);
			}
		}
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EnemySkill_End);
		End();
		GameObjectPool.Destroy(gameObject);
	}
}
