/*
 * Base class for everything with health. Health is capped at the inspector value taken in Awake.
 * Damage is scaled by per-type factors, the combined area-of-effect factor and a difficulty
 * factor, and zero health spawns an explosion, plays a death sound, sends OnDestruct and destroys
 * the object. Areas of effect register by id, and each enter or leave recomputes the combined
 * parameters, which drive the shield visual, weapon boosts and shooting permission before the
 * subclass is notified. Awake must run before any damage. The difficulty factor is zero until
 * Start, so damage applied earlier has no effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Faction : MonoBehaviour 
{
    [SerializeField]
	private float health;

	[SerializeField]
	private QualityDependentCreator deathExplosion;

    [SerializeField]
    private float physicalDamageFactor = 1f;
    [SerializeField]
    private float energyDamageFactor = 1f;

    [SerializeField]
    private bool destroyIfHealthIsZero = true;

    [SerializeField]
    private bool allowRepair = true;

    [SerializeField]
    private QualityDependentCreator shieldPrefab;
    [SerializeField]
    private AudioSource deathSound;

    [SerializeField]
    private AudioSourceCollection deathSoundCollection;
    
    private float maxHealth;
    private float colliderRadius;
    
    private float damageDifficultyFactor;

    WeaponController[] weaponControllers;

    private AreaOfEffectParams cumulativeAreaOfEffect = new AreaOfEffectParams();

	/** A faction can be affected by multiple area of effects at the same time
	 * Therefore we will keep track of them using this collection */
    private Dictionary<int, AreaOfEffectParams> areaOfEffects = new Dictionary<int, AreaOfEffectParams>();

	private GameObject shieldEffects;

	public float Health 
	{ 
		get { return this.health; }
		// The value is clamped to the range 0 to maxHealth. Before Awake, maxHealth is 0, so any
		// value becomes 0.
		set { this.health = Mathf.Clamp(value, 0, maxHealth); }
	}

	public float MaxHealth
	{
		get { return this.maxHealth; }
	}

	public bool AllowRepair
	{
		get { return this.allowRepair; }
	}

	public float ColliderRadius {
		get { return this.colliderRadius; }
	}

    protected AreaOfEffectParams CumulativeAreaOfEffect
    {
        get { return cumulativeAreaOfEffect; }
    }

    protected ICollection<AreaOfEffectParams> AreaOfEffects
    {
        get { return this.areaOfEffects.Values; }
    }

    public float HealthLeftRatio()
    {
        return this.health / this.maxHealth;
    }

    public bool IsInMaxHealth()
    {
        return this.maxHealth == this.health;
    }

    public bool IsDead()
    {
        // With destroyIfHealthIsZero off, a faction never counts as dead, even at zero health.
        return (health <= 0) && destroyIfHealthIsZero;
    }


    // This method will be called by the AreaOfEffect to 
    // indicate that it is influencing the faction
	public void EnterAreaOfEffect(AreaOfEffectParams areaParameters, int areaOfEffectId)
	{
	    // Dictionary.Add throws on a duplicate id, so an area must leave before it can enter again
	    // with the same id.
	    this.areaOfEffects.Add(areaOfEffectId, areaParameters);
		
		this.RecalculateCumulativeEffect();

	    // A combined damage factor below 1 means the faction takes reduced damage, which is shown
	    // by the shield.
	    if (this.CumulativeAreaOfEffect.DamageFactorInArea < 1)
	    {
	        this.EnableShieldEffect();
	    }

        // On entering, weapons are updated only when some boost applies. On leaving, they are
        // always updated, which resets the boosts.
        if (CumulativeAreaOfEffect.BoostWeaponsInArea != 1 || CumulativeAreaOfEffect.WeaponRangeBonusInArea != 0)
        {
            Weapon[] weapons = GetComponentsInChildren<Weapon>();

            foreach (Weapon weapon in weapons)
            {
                weapon.SetWeaponDamageBoost(CumulativeAreaOfEffect.BoostWeaponsInArea);
                weapon.SetWeaponRangeBoost(CumulativeAreaOfEffect.WeaponRangeBonusInArea);
            }
        }

        // Entering can only disable shooting. Leaving re-enables it once no remaining area
        // disables weapons.
        if (cumulativeAreaOfEffect.DisableWeaponsInArea)
        {
            foreach (WeaponController weaponController in weaponControllers)
            {
                weaponController.AllowShooting(false);
            }
        }

        this.OnEnterAreaOfEffect();
	}

    // This method will be called by the AreaOfEffect to 
    // indicate that it is no longer influencing the faction
	public void LeaveAreaOfEffect(int areaOfEffectId)
	{
	    this.areaOfEffects.Remove(areaOfEffectId);
		this.RecalculateCumulativeEffect();

		if (this.CumulativeAreaOfEffect.DamageFactorInArea >= 1)
		{
			this.DisableShieldEffect();
		}

        Weapon[] weapons = GetComponentsInChildren<Weapon>();

        foreach (Weapon weapon in weapons)
        {
            weapon.SetWeaponDamageBoost(CumulativeAreaOfEffect.BoostWeaponsInArea);
            weapon.SetWeaponRangeBoost(CumulativeAreaOfEffect.WeaponRangeBonusInArea);
        }

        if (!cumulativeAreaOfEffect.DisableWeaponsInArea)
        {
            foreach (WeaponController weaponController in weaponControllers)
            {
                weaponController.AllowShooting(true);
            }
        }

        this.OnLeaveAreaOfEffect();
	}


    protected virtual void OnApplyDamage(Damage damage)
    {
        
    }

    public void ApplyTypedDamage(Damage damage) 
    {
        if (this.health > 0)
        {
            // Example: Physical 10 with a physicalDamageFactor of 0.5, an area factor of 1 and a
            // difficulty factor of 2 removes 10 health. Abs means negative amounts never heal.
            this.health -= Mathf.Abs(damage.Physical) * this.physicalDamageFactor * CumulativeAreaOfEffect.DamageFactorInArea * this.damageDifficultyFactor;
            this.health -= Mathf.Abs(damage.Energy) * this.energyDamageFactor * CumulativeAreaOfEffect.DamageFactorInArea * this.damageDifficultyFactor;
            this.health = Mathf.Clamp(this.health, 0, this.maxHealth);

            if (this.health <= 0 && destroyIfHealthIsZero)
            {
                this.deathExplosion.SpawnInstance(this.transform.position, this.transform.rotation, null);
                this.PlayDeathSound();
                // OnDestruct reaches the subclass override on this object. Destroy is deferred, so
                // OnApplyDamage below still runs and can see IsDead for the killing hit.
                this.SendMessage("OnDestruct");
                GameObject.Destroy(this.gameObject);
            }

            // Skipped entirely when health was already 0, so each faction reports its killing hit
            // only once.
            OnApplyDamage(damage);
        }
    }

	public void Heal(float amount)
	{
		// Abs means Heal never lowers health. The result is clamped to maxHealth.
		this.health += Mathf.Abs(amount);
		this.health = Mathf.Clamp(this.health, 0, this.maxHealth);
	}
	
	protected abstract void OnDestruct();
	protected abstract void OnEnterAreaOfEffect();
	protected abstract void OnLeaveAreaOfEffect();

    protected void Awake()
    {
        // The inspector health becomes the maximum, so the faction starts at full health.
        this.maxHealth = this.health;

        AssertUtility.IsValid(deathExplosion, gameObject, "deathExplosion");
        weaponControllers = GetComponentsInChildren<WeaponController>();

		this.cumulativeAreaOfEffect.Nullify();
    }

	protected void Start()
	{
        this.damageDifficultyFactor = 1.0f;
        // Satellites and the habitat use the satellite difficulty factor. Aliens use the alien
        // difficulty factor multiplied by the level's factor.
        if (this is Satellite || this is Habitat)
        {
            this.damageDifficultyFactor = LevelCycle.Instance.Difficulty.SatelliteDamageFactor();
        }

        if (this is Alien)
        {
            this.damageDifficultyFactor = LevelCycle.Instance.Difficulty.AlienDamageFactor();

			this.damageDifficultyFactor *= MainGameLogic.FindGameLogic().GetIngameLevel().AlienDamageFactor;
        }

        // Without a SphereCollider, colliderRadius stays 0.
        SphereCollider collider = this.gameObject.GetComponent<SphereCollider>();
        if (collider)
        {
            this.colliderRadius = collider.radius;
        }
	}
    protected void InstantDeath(float delay)
    {
        // Kills regardless of damage factors and skips OnApplyDamage. The health check makes
        // repeated calls run the death sequence only once.
        if (health > 0)
        {
            health = 0;
            this.deathExplosion.SpawnInstance(this.transform.position, this.transform.rotation, null);
            this.PlayDeathSound();
            this.SendMessage("OnDestruct");
            GameObject.Destroy(this.gameObject);
        }
    }

    protected void PlayDeathSound()
    {
        // The sound collection takes priority over the single death sound.
        if (deathSoundCollection)
        {
            AudioManager.Instance.PlayOneShotEffect(deathSoundCollection);
        }
        else if (deathSound)
        {
            AudioManager.Instance.PlayOneShotEffect(deathSound);
        }
    }

	private void RecalculateCumulativeEffect()
	{
		this.cumulativeAreaOfEffect.AssignCumulativeEffect(this.AreaOfEffects);
	}

	private void DisableShieldEffect()
	{
		if (this.shieldEffects)
		{
			GameObject.Destroy(this.shieldEffects);
			this.shieldEffects = null;
		}
	}

	private void EnableShieldEffect()
	{
		// Only one shield container exists at a time. It is a child object, so DisableShieldEffect
		// can remove everything spawned under it with one Destroy.
		if (this.shieldPrefab && this.shieldEffects == null)
		{
			this.shieldEffects = new GameObject("ShieldEffects");
			this.shieldEffects.transform.parent = this.transform;

			this.shieldPrefab.SpawnInstance(this.transform.position, this.transform.rotation, this.shieldEffects.transform);
		}
	}
}
