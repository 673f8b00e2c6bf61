/*
 * An eye animation that triggers its caster's skill and then closes. Enabling it plays a sound and
 * hooks frame 8 to fire the skill. EnemySkill_End plays the animation backwards and, at frame 0,
 * returns the object to the pool.
 */
using UnityEngine;

public class BossCEyeEffect : MonoBehaviour
{
	private UI2DSpriteAnimation spriteAnimation;
	public HasSkillEnemy caster;

	private UI2DSpriteAnimation SelfSpriteAnimation
	{
		get
		{
			if(spriteAnimation == null )
			{
				spriteAnimation = GetComponentInChildren<UI2DSpriteAnimation>();
			}

			return spriteAnimation;
		}
	}

	void OnEnable()
	{
		NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notiCenter != null)
		{
			notiCenter.AddObserver(On_EnemySkill_End, Message.EnemySkill_End);
		}
		GameSceneSound.Instance.playSound(EGameSceneSound.BossC_Eye_Open);
		SelfSpriteAnimation.SetCallback(8, Fire);
	}

	void OnDisable()
	{
		NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notiCenter != null)
		{
			notiCenter.RemoveObserver(On_EnemySkill_End);
		}
		// Restores forward play for the next use.
		SelfSpriteAnimation.PlayBack = false;
	}

	private void Fire()
	{
		caster.UseTheSkill();
		// Removing the hook makes the skill fire only once per opening.
		SelfSpriteAnimation.RemoveCallback(8, Fire);
	}

	private void On_EnemySkill_End(Notification notification)
	{
		SelfSpriteAnimation.PlayBack = true;
		SelfSpriteAnimation.Play();
		SelfSpriteAnimation.SetCallback(0, () => GameObjectPool.Destroy(gameObject));
	}

}
