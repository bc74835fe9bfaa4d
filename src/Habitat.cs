/*
 * Player habitat that turns falling health into escalating sound and visual damage feedback and
 * ends the game when destroyed. Each frame, Update compares the health ratio against fixed
 * thresholds: three damage sounds in order, a smoke effect below 60 percent, and a fire effect
 * below 30 percent that replaces the smoke. Taking damage itself only notifies the background
 * music. Destruction sends LoseGame to the object named GameLogic, which is found in Start.
 */
using UnityEngine;


public class Habitat : Faction
{
    [SerializeField]
    private QualityDependentCreator damageFireEffect;
    [SerializeField]
    private QualityDependentCreator damageSmokeEffect;

    public bool allowAbductions;

    public AudioSourceCollection damageSoundCollection;

    private readonly Vector3 damageEffectOffset = new Vector3(0.0f, 2.0f, 0.0f);
    
    private GameObject gameLogic;

    //damage sounds and effects
    private int damageSoundsPlayed;
    /// <summary>
    /// Holds only the most recent loop; each new stage overwrites it after scheduling that loop's
    /// fade-out.
    /// </summary>
    private AudioSource damageSoundHandle;
    private GameObject damageSmoke;
    private GameObject damageFire;

    private void Start()
    {
        base.Start();
        gameLogic = AssertUtility.CheckedFind("GameLogic", gameObject, "Habitat: game logic not found");
    }

    private void Update()
    {
        // play first sound when the habitat is damaged the first time
        if (damageSoundsPlayed == 0 && !IsInMaxHealth())
        {
            // Each stage starts a loop and at once hands it to FadeOutLoop with 7, instead of
            // leaving it running.
            damageSoundHandle = AudioManager.Instance.PlayLoop(damageSoundCollection.GetSource(0), gameObject);
            AudioManager.Instance.FadeOutLoop(damageSoundHandle, 7);
            // The counter makes each stage fire once and in order. Because the checks run in
            // sequence, a single heavy hit can start two or three stages in the same frame; for
            // example, a drop from full health to 5 percent starts all three.
            damageSoundsPlayed++;
        }
        // play second sound if the health of the habitat is below a third of the health
        if (damageSoundsPlayed == 1 && HealthLeftRatio() < 0.333f)
        {
            damageSoundHandle = AudioManager.Instance.PlayLoop(damageSoundCollection.GetSource(1), gameObject);
            AudioManager.Instance.FadeOutLoop(damageSoundHandle, 7);
            damageSoundsPlayed++;
        }
        // play third sound if the health of the habitat is below 10 %
        if (damageSoundsPlayed == 2 && HealthLeftRatio() < 0.1f)
        {
            damageSoundHandle = AudioManager.Instance.PlayLoop(damageSoundCollection.GetSource(2), gameObject);
            AudioManager.Instance.FadeOutLoop(damageSoundHandle, 7);
            damageSoundsPlayed++;
        }
        // play the smoke effect
        if (!damageSmoke && !damageFire && HealthLeftRatio() < 0.6f)
        {
            // The holder object is created even when no effect is assigned, which keeps this
            // branch from running again on every frame.
            damageSmoke = new GameObject();
            damageSmoke.transform.parent = transform;
            damageSmoke.name = "DamageSmokeEffect";

            if (damageSmokeEffect)
            {
                damageSmokeEffect.SpawnInstance(transform.position + damageEffectOffset, Quaternion.identity, damageSmoke.transform);
            }
        }

        // Below 30 percent the fire takes over; if both thresholds are crossed in one frame, the
        // smoke holder is created and then removed right away.
        if (!damageFire && HealthLeftRatio() < 0.3f)
        {
            damageFire = new GameObject();
            damageFire.transform.parent = transform;
            damageFire.name = "DamageFireEffect";
            
            if (damageFireEffect)
            {
                damageFireEffect.SpawnInstance(transform.position + damageEffectOffset, Quaternion.identity, damageFire.transform);
            }

            if (damageSmoke)
            {
                // Smoke is not recreated afterwards, because the smoke condition also requires
                // that no fire holder exists.
                Destroy(damageSmoke);
            }
        }
    }

    protected override void OnApplyDamage(Damage damage)
    {
        BackgroundMusic.Instance.HabitatDamaged();
    }
    
    protected override void OnLeaveAreaOfEffect()
    {
        Logger.DebugLog("Habitat does not react to area of effect!");
    }

    protected override void OnEnterAreaOfEffect()
    {
        Logger.DebugLog("Habitat does not react to area of effect!");
    }

    protected override void OnDestruct()
    {
        gameLogic.SendMessage("LoseGame");
    }
}
