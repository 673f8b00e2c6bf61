/*
 * An enemy that queues itself with EnemySkillManager on a fixed turn interval, then runs a skill
 * chosen by the string skillName. Fire positions come from a serialized list and fall back to the
 * enemy's own transform when the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class HasSkillEnemy : Enemy {
	public string skillName;
	[SerializeField] int skillUseTurn;
	[SerializeField] List<Transform> skillFirePositionList;
	public Transform SkillFirePosition
	{
		get
		{
			if (skillFirePositionList.Count <= 0) {
				return transform;
			}
			int randIndex = UnityEngine.Random.Range(0, skillFirePositionList.Count);
			return skillFirePositionList[randIndex];
		}
	}
	public List<Transform> AllSkillFirePosition
	{
		get
		{
			if (skillFirePositionList.Count <= 0) {
				List<Transform> posList = new List<Transform>();
				posList.Add(transform);
				return posList;
			}
			// Returns the serialized list itself, so a caller that edits it changes this enemy's
			// fire positions.
			return skillFirePositionList;
		}
	}

	public override void CheckAction()
	{
		base.CheckAction();

		// With skillUseTurn 3, the enemy queues on moves 3, 6, 9 and so on. A value of 0 turns
		// skills off, and move 0 never counts.
		if (moveCount > 0 && skillUseTurn > 0 && moveCount % skillUseTurn == 0) {
			SceneSingleton<EnemySkillManager>.Instance.AddEnemy(this);
		}
	}

	public void PlaySkillAnimation()
	{
		curState = Enemy.State.Skill;

		if (skillName.Equals("BlockKill")) {
			SceneSingleton<EffectManager>.Instance.PlayBossCEyeEffect(this);
		} else {
			SelfAnimator.Play("Skill");
		}
	}

	public void UseTheSkill()
	{
		switch (skillName) {
			case "BlockKill":
				SceneSingleton<EffectManager>.Instance.PlayBlockKillSkill(this);
				break;
			case "Swamp":
				SceneSingleton<EffectManager>.Instance.PlaySwampSkill(this);
				break;
			case "ValueCut":
				SceneSingleton<EffectManager>.Instance.PlayValueCutSkill(this);
				break;
			default:
				break;
		}

	}
}
