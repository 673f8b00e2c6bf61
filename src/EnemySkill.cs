/*
 * Base for enemy skills, which act from mCaster toward the mTarget tile.
 */
using UnityEngine;

public abstract class EnemySkill : MonoBehaviour
{
	[SerializeField]
	protected float throwDuration;

	public HasSkillEnemy mCaster;
	public Tile mTarget;

	public abstract void Play();
	public abstract void End();
}
