using UnityEngine;

/// <summary>
/// The core weapon class.
/// </summary>
public abstract class Weapon : MonoBehaviour
{
	[SerializeField]
	private Damage damage;

	[SerializeField]
	private float range = 1.0f;

	[SerializeField]
	private float minimumRange = 1.0f;

	[SerializeField]
	private GameObject rangeIndicator;

	private float rangeBoost;
	/// <summary>
	/// Allocated at field initialisation so Awake can fill it before any boost is set.
	/// </summary>
	private Damage boostedDamage = new Damage();
	private SimpleSprite rangeSprite;
	private bool isManuallyDisabled = false;

	#region Weapon Interface

	/// <summary>
	/// Shoots the target.
	/// </summary>
	/// <param name="target">The Target to be shot at.</param>
	public abstract void Shoot( GameObject target );

	#endregion Weapon Interface


	// *** Getters / Setters *** //

	public Damage CurrentDamage
	{
		get { return this.boostedDamage; }
	}

	public float MinimumRange
	{
		get { return this.minimumRange; }
	}

	public float CurrentRange
	{
		// The range boost adds to the base range rather than scaling it.
		get { return this.range + this.rangeBoost; }
	}

	public bool IsManuallyDisabled
	{
		get { return this.isManuallyDisabled; }
	}

	/// <summary>
	/// Sets the enability of the weapon by player input.
	/// </summary>
	/// <param name="isDisabled">Is the weapon disabled?</param>
	public void DisableManually ( bool isDisabled )
	{
		this.isManuallyDisabled = isDisabled;
	}

	/// <summary>
	/// Checks if the target resides within this weapon's range.
	/// </summary>
	/// <param name="targetPosition">The target's position.</param>
	/// <param name="shootingPosition">The shootings position.</param>
	/// <param name="targetColliderRadius">The target's collider radius.</param>
	/// <returns></returns>
	public bool TargetIsInRange ( Vector3 targetPosition, Vector3 shootingPosition, float targetColliderRadius )
	{
		float squaredDistance = Vector3.SqrMagnitude( targetPosition - shootingPosition );
		// The target's collider radius widens the outer bound so large targets count once their
		// edge is within range.
		float squaredRange = ( targetColliderRadius + this.CurrentRange ) * ( targetColliderRadius + this.CurrentRange );
		// The minimum-range test ignores the collider radius and is strict, so a target at exactly
		// minimumRange is rejected.
		if( ( squaredDistance <= squaredRange ) && ( squaredDistance > ( this.MinimumRange * this.MinimumRange ) ) ) {
			return true;
		}

		return false;
	}

	public void SetWeaponDamageBoost ( float boostFactor )
	{
		// The factor always applies to the base damage, so boosts replace each other instead of
		// stacking.
		this.boostedDamage.Physical = this.damage.Physical * boostFactor;
		this.boostedDamage.Energy = this.damage.Energy * boostFactor;
	}

	public void ResetWeaponDamageBoost ()
	{
		this.boostedDamage.Physical = this.damage.Physical;
		this.boostedDamage.Energy = this.damage.Energy;
	}

	public void SetWeaponRangeBoost ( float boost )
	{
		this.rangeBoost = boost;

		this.ScaleRangeIndicator();
	}

	public void ResetWeaponRangeBoost ()
	{
		this.rangeBoost = 0.0f;

		this.ScaleRangeIndicator();
	}

	/// <summary>
	/// Finds the shooting pivot and its transform.
	/// </summary>
	/// <param name="shootingPivotHost">The shooting pivot host.</param>
	/// <param name="shootingPivotName">Name of the shooting pivot.</param>
	/// <returns></returns>
	protected Transform FindShootingPivot ( GameObject shootingPivotHost, string shootingPivotName )
	{
		Transform pivotTransform = null;
		Transform[] allTransforms = shootingPivotHost.GetComponentsInChildren<Transform>();

		foreach( Transform currentTransform in allTransforms ) {
			// When names repeat, the last match in the hierarchy is returned.
			if( currentTransform.gameObject.name.Equals( shootingPivotName ) ) {
				pivotTransform = currentTransform;
			}
		}
		AssertUtility.IsValid( pivotTransform, gameObject, "pivotTransform" );
		return pivotTransform;
	}

	#region Private Helpers

	private void ScaleRangeIndicator ()
	{
		if( this.rangeIndicator ) {
			// The indicator is scaled on X and Z only, so it assumes a mesh one unit across at
			// scale one.
			this.rangeIndicator.transform.localScale = new Vector3( this.CurrentRange, 1.0f, this.CurrentRange );
		}
	}

	private void ShowRange ( bool rangeVisible )
	{
		if( this.rangeIndicator ) {
			if( rangeVisible ) {
				this.rangeIndicator.active = true;
			} else {
				this.rangeIndicator.active = false;
			}
		}
	}

	/// <summary>
	/// Helper method to create a mask that accounts for alien-relevant game layers.
	/// </summary>
	/// <returns></returns>
	protected int AliensAndAliensWeaponsMask()
	{
		int alienLayer = LayerMask.NameToLayer("AlienLayer");
		int alienProjectileLayer = LayerMask.NameToLayer("AlienProjectile");
		int asteroidLayer = LayerMask.NameToLayer("AsteroidLayer");

		// A layer index of zero also fails these checks, as does the -1 returned for a missing
		// name.
		AssertUtility.Check(alienLayer > 0, "Alien layer mask is not valid");
		AssertUtility.Check(alienProjectileLayer > 0, "AlienWeapons layer mask is not valid");
		AssertUtility.Check(asteroidLayer > 0, "Asteroid layer mask is not valid");

		// Build mask
		int alienBitMask = (1 << alienLayer);
		int alienProjectileBitMask = (1 << alienProjectileLayer);
		int asteroidBitMask = (1 << asteroidLayer);
		int mask = alienBitMask | alienProjectileBitMask | asteroidBitMask;

		return mask;
	}

	/// <summary>
	/// Helper method to create a mask that accounts for satellite-relevant game layers.
	/// </summary>
	/// <returns></returns>
	protected int SatellitesAndSatelliteWeaponsMask()
	{
		int satelliteLayer = LayerMask.NameToLayer("SatelliteLayer");
		int satelliteProjectileLayer = LayerMask.NameToLayer("SatelliteProjectile");
		int asteroidLayer = LayerMask.NameToLayer("AsteroidLayer");

		AssertUtility.Check(satelliteLayer > 0, "Satellite layer mask is not valid");
		AssertUtility.Check(satelliteProjectileLayer > 0, "SatelliteWeapons layer mask is not valid");
		AssertUtility.Check(asteroidLayer > 0, "Asteroid layer mask is not valid");

		// Build mask
		int satelliteBitMask = (1 << satelliteLayer);
		int satelliteProjectileBitMask = (1 << satelliteProjectileLayer);
		int asteroidBitMask = (1 << asteroidLayer);
		int mask = satelliteBitMask | satelliteProjectileBitMask | asteroidBitMask;

		return mask;
	}

	#endregion Private Helpers

	#region Mono Behaviour Overrides

	private void Awake ()
	{
		// Fills boostedDamage from the serialized base, so CurrentDamage holds the base values
		// before any boost.
		this.ResetWeaponDamageBoost();
		this.ResetWeaponRangeBoost();

		// Check indicator and record its transform
		if ( this.rangeIndicator ) {
			this.rangeSprite = this.rangeIndicator.GetComponent<SimpleSprite>();
			AssertUtility.IsValid(this.rangeSprite, gameObject, "rangeSprite");
		}

		this.ScaleRangeIndicator();
		// The indicator starts hidden and is scaled to the current range.
		this.ShowRange( false );
	}

	#endregion Mono Behaviour Overrides
}
