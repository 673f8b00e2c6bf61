/*
 * Plays game-scene effects and music clips through the SoundManager base class. A sound enum value
 * is used directly as an index into sfxList, so the array order must follow the enum. Each sound
 * gets a fixed or random volume. sfxCount goes up when the base class accepts a clip and down in
 * sfxEnded. Instance finds the scene object on first use and caches it.
 */
using UnityEngine;

public class GameSceneSound : SoundManager {
	static GameSceneSound __instance;
	
	public AudioClip[] sfxList;
	public AudioClip[] bgmList;
	private int sfxCount;
	
	public static GameSceneSound Instance
	{
		get
		{
			if (__instance == null)
			{
				// Returns null when no GameSceneSound exists in the scene, and the search runs
				// again on the next access.
				__instance = FindObjectOfType<GameSceneSound>();
			}

			return __instance;
		}
	}
	
	protected override void initSoundManager()
	{
		base.initSoundManager();

		var notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notiCenter != null)
		{
		}
	}

	bool multipleSFXAllowed(EGameSceneSound _s)
	{
		if (sfxCount < 10)
			return true;
		
		return true;
	}

	/// <summary>
	/// Sounds not given a value play at 1. Some pick a random level on each call, for example
	/// NormalEnemy_Destroy between 8 and 10.
	/// </summary>
	float volume(EGameSceneSound _s)
	{
		float vol = 1.0f;

		switch (_s)
		{
		case EGameSceneSound.BlockMoved:
			vol = 0.8f;
			break;
		case EGameSceneSound.BlockCantMove:
			break;
		case EGameSceneSound.MissileFire:
			vol = 0.63f;
			break;
		case EGameSceneSound.MissileExplosion:
			vol = 1f;
			break;
		case EGameSceneSound.Charging:
			vol = 0.7f;
			break;
		case EGameSceneSound.Intro_01:
			vol = 0.8f;
			break;
		case EGameSceneSound.Intro_02:
			vol = 0.8f;
			break;
		case EGameSceneSound.Intro_End:
			vol = 0.8f;
			break;
		case EGameSceneSound.GameSuccess:
			vol = 0.7f;
			break;
		case EGameSceneSound.GameFail:
			vol = 0.7f;
			break;
		case EGameSceneSound.Combo_01:
			vol = 0.85f;
			break;
		case EGameSceneSound.Combo_02:
			vol = 0.85f;
			break;
		case EGameSceneSound.Combo_03:
			vol = 0.85f;
			break;
		case EGameSceneSound.Fever_01:
			vol = 1.5f;
			break;
		case EGameSceneSound.Fever_02:
			vol = 1.5f;
			break;
		case EGameSceneSound.Fever_03:
				vol = 1.6f;
				break;
		case EGameSceneSound.Boss_Destroy:
			vol = 1.85f;
			break;
		case EGameSceneSound.Enemy_Explosion:
			vol = Random.Range(7f, 9f);
			break;
		case EGameSceneSound.NormalEnemy_Destroy:
			vol = Random.Range(8f, 10f);
			break;
		case EGameSceneSound.Button_OnClick:
			vol = 1.5f;
			break;
		case EGameSceneSound.Popup_Open:
			break;
		case EGameSceneSound.Popup_Close:
			break;
		case EGameSceneSound.GameSuccess_EnemyBoice:
			vol = 0.7f;
			break;
		case EGameSceneSound.GameFail_EnemyBoice:
			vol = 0.7f;
			break;
		case EGameSceneSound.BossC_LaserSkill:
			vol = 0.5f;
			break;
		case EGameSceneSound.LineMatch:
			vol = 2.6f;
			break;
		case EGameSceneSound.Enemy_Down:
			vol = 1f;
			break;
		case EGameSceneSound.ValueCutSkill_Appear:
			break;
		case EGameSceneSound.ValueCutSkill_Cut:
			break;
		case EGameSceneSound.RewardVideo_GET:
			vol = 0.6f;
			break;
		case EGameSceneSound.PressToStart_Start:
			vol = 0.6f;
			break;
		case EGameSceneSound.Warning:
			vol = 0.8f;
			break;
		case EGameSceneSound.BossC_Laser_Explosion:
			vol = Random.Range(0.1f, 0.4f);
			break;
		case EGameSceneSound.BossC_Eye_Open:
			vol = 0.7f;
			break;
		default:
			break;
		}

		return vol;
	}
	
	/// <summary>
	/// Does nothing while the effects option is off; the count rises only when soundCanPlay reports
	/// that the clip started.
	/// </summary>
	public void playSound(EGameSceneSound _s)
	{
		if (!OptionManager.sharedManager.sfx)
			return;
		
		if (!multipleSFXAllowed(_s))
			return;
		
		int nSoundIndex = (int)_s;
		AudioClip clip = sfxList[nSoundIndex];
		bool loop = false;

		if (soundCanPlay(clip, volume(_s), loop))
			sfxCount++;
	}
	
	/// <summary>
	/// Stops a looping clip by the same index lookup, and is skipped when the effects option is
	/// off.
	/// </summary>
	public void stopSound(EGameSceneSound _s)
	{
		if (!OptionManager.sharedManager.sfx)
			return;
		
		int nSoundIndex = (int)_s;
		AudioClip clip = sfxList[nSoundIndex];
		
		stopLoopSFX(clip);
	}
	
	/// <summary>
	/// Balances the increment in playSound.
	/// </summary>
	override protected void sfxEnded()
	{
		sfxCount--;
	}

	public void playBlockMatchSound(int _phaseCount)
	{
		int phaseCount = _phaseCount;
		int max = 8;
		//이펙트 + 애니메이션 딜레이로 가장 최대치 이후로는 블럭매치 소리를 출력하지 않도록한다.
		if (phaseCount > max)
			phaseCount = max;
	}

	/// <summary>
	/// Ignores the notification's data and plays the block-move sound.
	/// </summary>
	private void On_BlockManager_BlockMoveStart(Notification notification)
	{
		playSound(EGameSceneSound.BlockMoved);
	}
}
