/*
 * Chooses a target for one Weapon and fires it at a fixed rate. Each FixedUpdate advances a shot
 * timer and a reselect timer; at most every 0.3 s the target is rescanned or kept. The turret (a
 * ControllableWeaponTurret child, else this object) then lerps toward the target, and Shoot is
 * sent once the delay has passed, the aim is close enough and the target is still in range.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour
{
	[SerializeField]
    public bool attackAliens = true;
	[SerializeField]
	public bool attackHabitat;
	[SerializeField]
	public bool attackSatellites;
	[SerializeField]
	public bool attackSatelliteProjectiles;
	[SerializeField]
	public bool attackAlienProjectiles;

	[SerializeField]
	public float delayBetweenShots = 1.0f;
	[SerializeField]
	public bool useAiming = true;
	[SerializeField]
	public float aimTurningSpeed = 0.1f;
	[SerializeField]
	public bool prioritiseAlienProjectiles;

	[SerializeField]
	public Weapon weapon;

	/// <summary>
	/// Current target; null means nothing to aim at, and it is cleared whenever the weapon's range
	/// check fails.
	/// </summary>
	private Faction target;
	private float timer;
	private float reselectTargetTimer;
	private Transform cachedTransform;
	private Transform cachedTargetTransform;
	private IngameLevel level;
	/// <summary>
	/// Nearest alien projectile from the last scan, kept even when attackAlienProjectiles is false
	/// so the priority mode in FixedUpdate can use it.
	/// </summary>
	private Faction closestAlienProjectile;
	private bool allowShooting = true;
	/// <summary>
	/// Shooting is allowed while 1 minus the dot of turret forward and target direction is below
	/// 0.1, meaning the dot is above 0.9, about 26 degrees off axis.
	/// </summary>
	private const float AimToTargetThreshold = 0.1f;
	private const float ReselectTargetDelay = 0.3f;

	public void AllowShooting(bool allow)
	{
		this.allowShooting = allow;
	}

	private void Awake ()
	{
		this.target = null;
		this.timer = 0.0f;
		// Requires a scene object named Level holding an IngameLevel; its lists feed every target
		// scan.
		this.level = GameObject.Find("Level").GetComponent<IngameLevel>();
	}

	private void Start ()
	{
		ControllableWeaponTurret controller = this.GetComponentInChildren<ControllableWeaponTurret>();
		if ( controller ) {
			this.cachedTransform = controller.gameObject.transform;
		} else {
			this.cachedTransform = this.transform;
		}
	}

	/// <summary>
	/// Keeps the current target unless the new one is nearer and also farther than the weapon's
	/// minimum range; if either side is null the other wins. Example: current at 10, new at 6,
	/// MinimumRange 1 gives new; new at 0.5 keeps current.
	/// </summary>
	private Faction GetBetterTarget ( Faction currentTarget, Faction newTarget )
	{
		// One or both targets might be null
		if ( !currentTarget && !newTarget ) {
			return null;
		} else if ( !currentTarget && newTarget ) { // If the old target is dead, attack the new
			return newTarget;
		} else if ( !newTarget && currentTarget ) { // if the new target is dead, attack the old
			return currentTarget;
		} else {
			if ( currentTarget && newTarget ) {
				float oldTargetDistance = Vector3.Distance( currentTarget.transform.position, this.cachedTransform.position );
				float newTargetDistance = Vector3.Distance( newTarget.transform.position, this.cachedTransform.position );

				if ( newTargetDistance < oldTargetDistance && newTargetDistance > this.weapon.MinimumRange ) {
					return newTarget;
				} else {
					return currentTarget;
				}
			} else {
				return null;
			}
		}
	}

	/// <summary>
	/// Finds the closest faction from the objects.
	/// </summary>
	/// <param name="objects">The objects to be checked.</param>
	/// <param name="position">The position of the object to be checked against.</param>
	/// <param name="objectToExclude">Exclude commands an object that mustn't be counted.</param>
	/// <returns>The closest valid faction object.</returns>
    private Faction FindClosest(GameObject[] objects, Vector3 position, GameObject objectToExclude)
    {
        Faction closestFaction = null;
        float closestDistance = Mathf.Infinity;

        foreach(GameObject obj in objects)
        {
            if(obj != null)
            {
                Faction enemyFaction = obj.GetComponent<Faction>();
                 // Distance is taken to the collider surface by subtracting ColliderRadius, so a
                 // large object can win with its centre farther away; each non-null entry must
                 // carry a Faction.
                 float distance = Vector3.Distance(obj.transform.position, position) - enemyFaction.ColliderRadius;

                if (distance < closestDistance)
               {
                 if (objectToExclude != obj)
                  {
                     closestFaction = enemyFaction;
                     closestDistance = distance;
                  }
               }
            }
        }
        if (closestFaction)
            return closestFaction;

        return null;
    }

    /// <summary>
    /// Decides which target to shoot based of the faction weapon configuration.
    /// </summary>
    private void ReselectTarget()
    {
        Faction closestTarget = null;

        // Every group is scanned each time, even when its attack flag is off, so
        // closestAlienProjectile stays current.
        Faction aliens = FindClosest(this.level.Aliens, this.cachedTransform.position, gameObject);
        Faction satellites = FindClosest(this.level.Satellites, this.cachedTransform.position, gameObject);
        Faction habitats = FindClosest(this.level.Habitats, this.cachedTransform.position, gameObject);
        Faction satProjectiles = FindClosest(this.level.SatelliteProjectiles, this.cachedTransform.position, gameObject);
        this.closestAlienProjectile = FindClosest(this.level.AlienProjectiles, this.cachedTransform.position, gameObject);
        Faction asteroids = FindClosest(this.level.Asteroids, this.cachedTransform.position, gameObject);

		if ( this.attackAliens && aliens ) {
			closestTarget = this.GetBetterTarget(closestTarget, aliens);
		}

		if ( this.attackSatellites ) {
			closestTarget = this.GetBetterTarget(closestTarget, satellites);
		}

		if ( this.attackHabitat && habitats ) {
			closestTarget = this.GetBetterTarget(closestTarget, habitats);
		}

		if ( this.attackSatelliteProjectiles && satProjectiles ) {
			closestTarget = this.GetBetterTarget(closestTarget, satProjectiles);
		}

		if ( this.attackAlienProjectiles && this.closestAlienProjectile ) {
			closestTarget = this.GetBetterTarget(closestTarget, this.closestAlienProjectile);
		}

		// Always attack asteroids, if they enter our range.
		if( asteroids ) {
			closestTarget = this.GetBetterTarget(closestTarget, asteroids);
		}

		// The nearest candidate across groups is chosen first and then dropped if outside the
		// weapon's range band; no farther candidate is tried instead.
		this.target = closestTarget;

		// Check if target is in shooting range
		if ( this.target && this.weapon.TargetIsInRange(this.target.transform.position, this.cachedTransform.position, this.target.ColliderRadius) ) {
			this.cachedTargetTransform = closestTarget.transform;
		} else {
			this.target = null;
		}
	}

	#region Mono Behaviour Overrides

	private void FixedUpdate()
	{
		this.timer += Time.fixedDeltaTime;
		this.reselectTargetTimer += Time.fixedDeltaTime;

		bool isAiming = false;
		// Rescans are throttled to once per ReselectTargetDelay rather than every physics step.
		if ( reselectTargetTimer > ReselectTargetDelay ) {
			// Check if we want to check if there's a projectile incoming
			if( this.prioritiseAlienProjectiles ) {
				// In this mode the scan runs every interval, and a closest alien projectile in
				// range replaces whatever target the scan picked.
				this.ReselectTarget();
				if ( this.closestAlienProjectile && this.weapon.TargetIsInRange( this.closestAlienProjectile.transform.position, this.cachedTransform.position, this.closestAlienProjectile.ColliderRadius ) ) {
					this.target = this.closestAlienProjectile;
					this.cachedTargetTransform = this.target.transform;
				}
			} else {
				// Check if the current target is still valid
				if ( !this.target || !this.weapon.TargetIsInRange( this.target.transform.position, this.cachedTransform.position, this.target.ColliderRadius ) ) {
					this.ReselectTarget();
				}
			}

			this.reselectTargetTimer = 0.0f;
		}

		if ( this.target ) {
			// Keep on aiming
			float aimingDotProduct = 0.0f;

			// Each step the turret turns by the fraction fixedDeltaTime times aimTurningSpeed
			// toward the target rotation; with 0.02 and 0.1 that is 0.2 percent per step.
			Vector3 toTarget = cachedTargetTransform.position - cachedTransform.position;

			// Slowly orient towards target
			cachedTransform.rotation = Quaternion.Lerp(cachedTransform.rotation, Quaternion.LookRotation(toTarget), Time.fixedDeltaTime * this.aimTurningSpeed);
			aimingDotProduct = Vector3.Dot(cachedTransform.forward, toTarget.normalized);

			// Determine if the dot product is small enough so that we can shoot
			isAiming = (1.0f - aimingDotProduct) < AimToTargetThreshold;

			// Check the aiming variables
			if (!this.useAiming) {
				// With useAiming off the turret still turns, but the aim test no longer gates
				// shooting.
				isAiming = true;
			}
		}

		// Shooting
		if ( this.target && this.timer > this.delayBetweenShots && isAiming ) {
			// Range is checked again because the target may have moved since the last rescan; an
			// out-of-range target is dropped until the next scan.
			if ( this.weapon.TargetIsInRange(this.cachedTargetTransform.position, this.cachedTransform.position, this.target.ColliderRadius) ) {
				if (allowShooting) {
					this.weapon.SendMessage("Shoot", this.target.gameObject);
				}
				// The timer restarts at one step rather than zero, and also restarts when
				// AllowShooting blocks the shot, so blocked shots still wait the full delay.
				this.timer = Time.fixedDeltaTime;
			} else {
				this.target = null;
			}
		}
	}

	#endregion Mono Behaviour Overrides

	public enum TargetGroup
	{
		Aliens,
		Satellite
	}

	public enum TargetPriority
	{
		closest,
		weakest,
		strongest
	}
}
