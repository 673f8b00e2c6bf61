/*
 * Scene-wide spawner for effects, missiles and enemy skills: each public method takes an instance
 * from GameObjectPool, parents it under effectParent (or under a block), sizes and places it,
 * hands it its data and starts it. Most sizes are multiplied by scaleFromTileCount, which Set
 * derives from the stage's column count, so Set has to run before those methods. Particle systems
 * are sent back to the pool by coroutines on this component after a wait, while missiles are
 * registered in MissileManager's activeMissileList. Skill targets are read from BlockManager and
 * TileManager at call time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectManager : SceneSingleton<EffectManager>
{
    /// <summary>
    /// Common parent for pooled effects; only the swamp effect is parented elsewhere, to its block.
    /// </summary>
    [SerializeField]
    private Transform effectParent;

    [Header("- Effect Prefabs")]
    [SerializeField]
    private BossExplosionEffect bossExplosionEffectPrefab;
    [SerializeField]
    private NormalEnemyExplosionEffect normalEnemyExplosionEffectPrefab;
    [SerializeField]
    private ParticleSystem missileExplosionParticle;
    [SerializeField]
    private ParticleSystem enemyDestroyParticle;
    [SerializeField]
    private BlockMissileChargingEffect blockMissileChargingEffectPrefab;
    [SerializeField]
    private MissileAimingEffect missileAimingEffectPrefab;
    [SerializeField]
    private FeverTimeEffect feverTimeEffectPrefab;
    [SerializeField]
    private MissileObject missilePrefab;
    [SerializeField]
    private GuidedMissile guidedMissilePrefab;
    [SerializeField]
    private Danger dangerPrefab;
    [SerializeField]
    private MissileHitEffect missileHitEffectPrefab;
    [SerializeField]
    private ParticleSystem feverTimeParticle;
    [SerializeField]
    private GoodEffect goodEffectPrefab;

    [Header("- Enemy Skill Prefabs")]
    [SerializeField]
    private BossCEyeEffect bossCEyeEffectPrefab;
    [SerializeField]
    private BlockKillSkill blockKillSkillPrefab;
    [SerializeField]
    private SwampSkill swampSkillPrefab;
    [SerializeField]
    private ValueCutSkill valueCutSkillPrefab;

    [Header("- Enemy Skill Effect Prefabs")]
    [SerializeField]
    private BlockKillSkillEffect blockKillSkillEffectPrefab;
    [SerializeField]
    private SwampSkillEffect swampSkillEffectPrefab;
    [SerializeField]
    private ValueCutSkillEffect valueCutSkillEffectPrefab;

    /// <summary>
    /// Missile explosion particles still alive; its count decides how many particles each new
    /// explosion emits, and WaitNDestroy removes entries as they go back to the pool.
    /// </summary>
    private List<GameObject> activeParticleList = new List<GameObject>();

    /// <summary>
    /// Cached lazily by FeverTimeParticleDestroyCoroutine so that repeated fevers reuse one wait
    /// object.
    /// </summary>
    private WaitForSeconds waitForCheckFever;
    private WaitForSeconds waitForFeverParticle;

    /// <summary>
    /// Shared size factor for board-related effects; it stays 0 until Set matches a column count of
    /// 4 to 7.
    /// </summary>
    private float scaleFromTileCount;

    public void Set()
    {
        // Wider boards get smaller effects, e.g. 5 columns give 0.8; any other count leaves the
        // previous factor unchanged.
        switch (SceneSingleton<GameManager>.Instance.rawStageData.tileCountX)
        {
            case 4:
                scaleFromTileCount = 1f;
                break;
            case 5:
                scaleFromTileCount = 0.8f;
                break;
            case 6:
                scaleFromTileCount = 0.65f;
                break;
            case 7:
                scaleFromTileCount = 0.57f;
                break;
            default:
                break;
        }
    }

    public void PlayBlockKillSkillEffect(Vector3 position, float duration)
    {
        var skill = GameObjectPool.Instantiate<BlockKillSkillEffect>(blockKillSkillEffectPrefab.gameObject);
        skill.transform.SetParent(effectParent);
        // Duration is set before Play so the effect can use it when it starts.
        skill.transform.localScale = Vector3.one * scaleFromTileCount;
        skill.transform.position = position;
        skill.duration = duration;
        skill.Play();
    }

    public SwampSkillEffect PlaySwampSkillEffect(Block target)
    {
        var skill = GameObjectPool.Instantiate(swampSkillEffectPrefab.gameObject);
        // Parented to the target block and zeroed locally, so the effect sits on the block and
        // moves with it.
        skill.transform.SetParent(target.transform);
        skill.transform.localScale = Vector3.one * scaleFromTileCount;
        skill.transform.localPosition = Vector3.zero;

        // Returned so the caller can control the effect later.
        return skill.GetComponent<SwampSkillEffect>();
    }

    public void PlayValueCutSkillEffect(Vector3 position, bool isLocal = false)
    {
        var skill = GameObjectPool.Instantiate(valueCutSkillEffectPrefab.gameObject);
        skill.transform.SetParent(effectParent);
        // Not scaled by tile count, unlike most board effects.
        skill.transform.localScale = Vector3.one;
        // With isLocal the position is taken relative to effectParent rather than in world space.
        if (!isLocal)
        {
            skill.transform.position = position;
        }
        else
        {
            skill.transform.localPosition = position;
        }
    }

    public void PlayBossExplosionEffect(Enemy enemy)
    {
        var effect = GameObjectPool.Instantiate<BossExplosionEffect>(bossExplosionEffectPrefab.gameObject);
        effect.transform.SetParent(effectParent);
        effect.transform.localScale = Vector3.one * scaleFromTileCount;
        effect.transform.position = enemy.TargetPos;
        // The explosion keeps a reference to its enemy, which the position overload below never
        // sets.
        effect.targetEnemy = enemy;
        effect.Play();
    }

    public void PlayNormalEnemyExplosionEffect(Enemy enemy)
    {
        var effect = GameObjectPool.Instantiate<NormalEnemyExplosionEffect>(normalEnemyExplosionEffectPrefab.gameObject);
        effect.transform.SetParent(effectParent);
        effect.transform.localScale = Vector3.one * scaleFromTileCount;
        effect.transform.position = enemy.TargetPos;
        effect.targetEnemy = enemy;
        effect.Play();
        // The enemy overload plays NormalEnemy_Destroy, while the position overload plays
        // Enemy_Explosion.
        GameSceneSound.Instance.playSound (EGameSceneSound.NormalEnemy_Destroy);
    }

    public void PlayNormalEnemyExplosionEffect(Vector3 position)
    {
        var effect = GameObjectPool.Instantiate<NormalEnemyExplosionEffect>(normalEnemyExplosionEffectPrefab.gameObject);
        effect.transform.SetParent(effectParent);
        effect.transform.localScale = Vector3.one * scaleFromTileCount;
        effect.transform.position = position;
        effect.Play();
        GameSceneSound.Instance.playSound(EGameSceneSound.Enemy_Explosion);
    }

    public void PlayMissileExplosionParticle(Vector3 position)
    {
        var effect = GameObjectPool.Instantiate<ParticleSystem>(missileExplosionParticle.gameObject);
        effect.transform.SetParent(effectParent);
		effect.transform.localScale = Vector3.one * scaleFromTileCount;
        effect.transform.position = position;
        // Added before the count checks, so the first explosion sees a count of 1.
        activeParticleList.Add(effect.gameObject);

        // Fewer particles per explosion as more overlap: counts 1–2 emit 30–40, 3–4 emit 15–25,
        // 5–7 emit 10–15 and 8 or more emit 5–8, each as one burst at time 0.
        if (activeParticleList.Count < 3)
        {
            var burst = new ParticleSystem.Burst[1];
            burst[0] = new ParticleSystem.Burst(0.0f, 30, 40, 1, 0.01f);
            effect.emission.SetBursts(burst);
        }
        else if (activeParticleList.Count < 5)
        {
            var burst = new ParticleSystem.Burst[1];
            burst[0] = new ParticleSystem.Burst(0.0f, 15, 25, 1, 0.01f);
            effect.emission.SetBursts(burst);
        }
        else if (activeParticleList.Count < 8)
        {
            var burst = new ParticleSystem.Burst[1];
            burst[0] = new ParticleSystem.Burst(0.0f, 10, 15, 1, 0.01f);
            effect.emission.SetBursts(burst);
        }
        else
        {
            var burst = new ParticleSystem.Burst[1];
            burst[0] = new ParticleSystem.Burst(0.0f, 5, 8, 1, 0.01f);
            effect.emission.SetBursts(burst);
        }
        
        // The longest possible lifetime becomes the wait before the system returns to the pool.
        var startLifetime = effect.main.startLifetime;
        
        effect.Play();

        StartCoroutine(WaitNDestroy(effect.gameObject, startLifetime.constantMax));
    }

    public void PlayEnemyDestroyParticle(Vector3 position, bool isBoss = false)
    {
        var effect = GameObjectPool.Instantiate<ParticleSystem>(enemyDestroyParticle.gameObject);
        effect.transform.SetParent(effectParent);
        // Bosses get a burst one and a half times larger, e.g. 1.5 × 0.8 = 1.2 on a five-column
        // board.
        if (!isBoss)
        {
            effect.transform.localScale = Vector3.one * scaleFromTileCount;
        }
        else
        {
            effect.transform.localScale = Vector3.one * 1.5f * scaleFromTileCount;
        }

        effect.transform.position = position;
        // Back to the pool once its longest particle can have died, as the missile explosion does.
        StartCoroutine(WaitNDestroy(effect.gameObject, effect.main.startLifetime.constantMax));
    }

    public void PlayBlockMissileChargingEffect(Block block, float duration)
    {
        var chargingEffect = GameObjectPool.Instantiate<BlockMissileChargingEffect>(blockMissileChargingEffectPrefab.gameObject);
        var chargingEffectTr = chargingEffect.transform;
        chargingEffectTr.SetParent(effectParent);
		chargingEffectTr.localScale = Vector3.one * scaleFromTileCount;
        chargingEffectTr.position = block.transform.position;
        // The block's Num goes to the effect along with the duration.
        chargingEffect.Play(duration, block.Num);
    }

    public void PlayMissileAimingEffect(Enemy target)
    {
        var aimingEffect = GameObjectPool.Instantiate<MissileAimingEffect>(missileAimingEffectPrefab.gameObject);
        var aimingEffectTr = aimingEffect.transform;
        aimingEffectTr.SetParent(effectParent);
		aimingEffectTr.localScale = Vector3.one*scaleFromTileCount;
        aimingEffectTr.position = target.TargetPos;
        aimingEffect.Play();
    }

    public void PlayFeverTime(int combo)
    {
        var fever = GameObjectPool.Instantiate<FeverTimeEffect>(feverTimeEffectPrefab.gameObject);
        var feverTr = fever.transform;
        feverTr.SetParent(effectParent);
        // Fever, danger and good effects keep unit scale regardless of board width.
        feverTr.localScale = Vector3.one;
        fever.Play(combo);
    }

    public void FireMissile(Vector3 position, int value, float delay = 0f)
    {
        // The missile is spawned only after the delay, inside FireCoroutine.
        StartCoroutine(FireCoroutine(position, value, delay));
    }

    public void FireGuidedMissile(Block caster, Enemy target)
    {
        var missile = GameObjectPool.Instantiate<GuidedMissile>(guidedMissilePrefab.gameObject);
        missile.transform.SetParent(effectParent);
		missile.transform.localScale = Vector3.one*scaleFromTileCount;
        missile.transform.position = caster.transform.position;
        // The missile's value comes from the caster's Num through Utility.UpgradeValue with 2.
        missile.Value = Utility.UpgradeValue(caster.Num, 2);
        missile.mCaster = caster;
        missile.mTarget = target;
        missile.Play();
        // Registered with MissileManager so it is tracked with the other live missiles.
        SceneSingleton<MissileManager>.Instance.activeMissileList.Add(missile.gameObject);
    }

    public void FireFeverMissile()
    {
        var target = SceneSingleton<EnemyManager>.Instance.GetRandomEnemyInCurCore();

        // Without an enemy in the current core nothing is taken from the pool.
        if (target == null)
            return;

        var missile = GameObjectPool.Instantiate<GuidedMissile>(guidedMissilePrefab.gameObject);
        missile.transform.SetParent(effectParent);
        missile.transform.localScale = Vector3.one* scaleFromTileCount;
        // Integer Random.Range excludes its upper bound, so the launch tile is row 0 of a random
        // column 0 to 3.
        missile.transform.position = SceneSingleton<TileManager>.Instance.GetTile(Random.Range(0, 4), 0).transform.position;
        // Fever missiles carry a fixed value of 2 and have no caster block.
        missile.Value = 2;
        missile.mTarget = target;
        missile.PlayFever();
        SceneSingleton<MissileManager>.Instance.activeMissileList.Add(missile.gameObject);
    }

    public void PlayDangerEffect()
    {
        var danger = GameObjectPool.Instantiate<Danger>(dangerPrefab.gameObject);
        var dangerTr = danger.transform;
        dangerTr.SetParent(effectParent);
        dangerTr.localScale = Vector3.one;
        danger.On();
    }

    public void PlayMissileHitEffect(Vector3 position)
    {
        var hit = GameObjectPool.Instantiate<MissileHitEffect>(missileHitEffectPrefab.gameObject);
        hit.transform.SetParent(effectParent);
        hit.transform.localScale = Vector3.one*scaleFromTileCount;
        hit.transform.position = position;
        hit.Play();
    }

    public void PlayFeverTimeParticle(int combo, Color color)
    {
        var particle = GameObjectPool.Instantiate<ParticleSystem>(feverTimeParticle.gameObject);
        var particleTr = particle.transform;
        particleTr.SetParent(effectParent);
        particleTr.localScale = Vector3.one;
        // Placed 30 units below the bottom edge of the window, e.g. a window height of 1280 gives
        // y = -670.
        particleTr.localPosition = new Vector3(0, -(Utility.WindowSize.y * 0.5f) - 30);
        var main = particle.main;
        // Clear drops particles left over from the instance's previous pooled use before it is
        // recoloured.
        particle.Clear();
        var startColor = main.startColor;
        startColor.colorMin = Color.white;
        // Start colour becomes a range between white and the given colour.
        startColor.colorMax = color;
        startColor.color = color;
        // startColor is a struct copy, so it has to be assigned back to take effect.
        main.startColor = startColor;
        var velocity = particle.velocityOverLifetime;
        var yVector = velocity.y;
        // Higher combos lift particles faster: combo 1 gives 0.2–2, combo 2 gives 0.3–3, and any
        // other value, including 0, gives 0.4–4.
        if (combo == 1)
        {
            yVector.constantMin = 0.2f;
            yVector.constantMax = 2f;
        }
        else if (combo == 2)
        {
            yVector.constantMin = 0.3f;
            yVector.constantMax = 3f;
        }
        else
        {
            yVector.constantMin = 0.4f;
            yVector.constantMax = 4f;
        }
        // The edited curve is a copy too and must be written back to the module.
        velocity.y = yVector;
        particle.Play();
        StartCoroutine(FeverTimeParticleDestroyCoroutine(particle));
    }

    public void PlayGoodEffect()
    {
        var good = GameObjectPool.Instantiate<GoodEffect>(goodEffectPrefab.gameObject);
        var goodTr = good.transform;
        goodTr.SetParent(effectParent);
        goodTr.localScale = Vector3.one;
        good.Play();
    }

    public void PlayBossCEyeEffect(HasSkillEnemy caster)
    {
        var effect = GameObjectPool.Instantiate<BossCEyeEffect>(bossCEyeEffectPrefab.gameObject);
        effect.transform.SetParent(effectParent);
        effect.transform.localScale = Vector3.one * 3f * scaleFromTileCount;
        effect.transform.position = caster.SkillFirePosition.position;
        effect.caster = caster;
    }

    public void PlayBlockKillSkill(HasSkillEnemy caster)
    {
        EnemySkill skill = GameObjectPool.Instantiate<EnemySkill>(blockKillSkillPrefab.gameObject);
        skill.transform.SetParent(effectParent);
        skill.transform.localScale = Vector3.one * scaleFromTileCount;

        // Shuffling a copy leaves BlockManager's own list order untouched.
        List<Block> blockList = new List<Block>(SceneSingleton<BlockManager>.Instance.activeBlockList);
        Utility.ShuffleList(blockList);

        Block minBlock = null;
        Tile minBlockTile = null;

        // The comparison is strict, so among blocks sharing the lowest Num the first after the
        // shuffle wins, e.g. Nums 2, 4, 2 pick either 2 at random.
        for (int i = 0; i < blockList.Count; ++i)
        {
            Block block = blockList[i];

            if (minBlock == null)
            {
                minBlock = block;
            }
            else if (minBlock.Num > block.Num)
            {
                minBlock = block;
            }
        }

        // Expects at least one active block, since the lowest block's tile is looked up through
        // minBlock.
        minBlockTile = SceneSingleton<TileManager>.Instance.GetTile(minBlock.Location);

        // The skill targets the tile under that block rather than the block itself.
        skill.mTarget = minBlockTile;
        skill.mCaster = caster;
        skill.Play();
    }

    public void PlaySwampSkill(HasSkillEnemy caster)
    {
        EnemySkill skill = GameObjectPool.Instantiate<EnemySkill>(swampSkillPrefab.gameObject);
        skill.transform.SetParent(effectParent);
        skill.transform.localScale = Vector3.one * scaleFromTileCount;

        // The target is any random tile that holds a block, as chosen by TileManager.
        Tile target = SceneSingleton<TileManager>.Instance.GetRandomHasBlockTile();
        skill.mTarget = target;
        skill.mCaster = caster;
        skill.Play();
    }

    public void PlayValueCutSkill(HasSkillEnemy caster)
    {
        ValueCutSkill skill = GameObjectPool.Instantiate<ValueCutSkill>(valueCutSkillPrefab.gameObject);
        skill.transform.SetParent(effectParent);
        skill.transform.localScale = Vector3.one;
        skill.mCaster = caster;

        // Viewport (0.5, 0) is the bottom centre of the main camera, so the skill starts at the
        // bottom edge of the view.
        Vector3 bottomCenterPos = Utility.MainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0f));
        float yoffset = bottomCenterPos.y;

        // Column 0 to 3; the skill keeps the index, and its x is taken from that column's row-0
        // tile.
        int targetColumn = Random.Range(0, 4);
        skill.targetColumn = targetColumn;
        
        Tile target = SceneSingleton<TileManager>.Instance.GetTile(targetColumn, 0);
        float posX = target.transform.position.x;

        Vector3 pos = new Vector3(posX, yoffset);
        skill.transform.position = pos;

        skill.Play();
    }

    IEnumerator WaitNDestroy(GameObject go, float wait)
    {
        // A new wait object per call, since each particle has its own lifetime.
        yield return new WaitForSeconds(wait);
        // Removed from the list before pooling so the count used in PlayMissileExplosionParticle
        // reflects only live explosions.
        activeParticleList.Remove(go);
        GameObjectPool.Destroy(go);
    }

    IEnumerator FireCoroutine(Vector3 position, int value, float delay)
    {
        // Wave index and position are read after the delay, so the missile targets whichever wave
        // is current when it appears.
        yield return new WaitForSeconds(delay);
        var missile = GameObjectPool.Instantiate<MissileObject>(missilePrefab.gameObject);
        missile.transform.SetParent(effectParent);
		missile.transform.localScale = Vector3.one * scaleFromTileCount;
        missile.transform.position = position;
        missile.Value = value;
        // The missile is tied to the wave being fought at spawn time.
        missile.TargetWave = SceneSingleton<GameManager>.Instance.mCurrentWaveListIndex;
        SceneSingleton<MissileManager>.Instance.activeMissileList.Add(missile.gameObject);
    }

    IEnumerator FeverTimeParticleDestroyCoroutine(ParticleSystem particle)
    {
        // The fever duration is read once, on first use, and that wait is reused for every later
        // fever.
        if (waitForCheckFever == null)
            waitForCheckFever = new WaitForSeconds(SceneSingleton<GameManager>.Instance.FeverTimeDuration);

        yield return waitForCheckFever;

        // Stop halts emission but lets particles already emitted keep moving.
        particle.Stop();

        if (waitForFeverParticle == null)
            waitForFeverParticle = new WaitForSeconds(5.1f);

        yield return waitForFeverParticle;
        GameObjectPool.Destroy(particle.gameObject);
    }
}
