/*
 * Fires instant raycasts at a target and shows a muzzle sprite briefly after each shot. Shoot
 * casts a fan of rays toward the target against the alien, alien projectile and asteroid layers
 * set up in Start, broadcasts damage to whatever each ray hits, and records the shot time. Update
 * compares that time with muzzleDelay to show or hide the muzzle, playing either one random frame
 * or a looping animation.
 */
using UnityEngine;

// A script to implement instant "lazer"
public class HitScanShooter : Weapon
{
	[SerializeField]
	private string muzzleName = "Muzzle";
	[SerializeField]
	private int supplementalScanRays = 0;
	[SerializeField]
	private float angleChangePerRay = 10;
	[SerializeField]
	private GameObject shootingEffectHost;
	[SerializeField]
	private Vector2 oneShotAnimationRange = new Vector2( 0, 4 );
	[SerializeField]
	private bool oneShotAnimation = false;

	[SerializeField]
	private QualityDependentCreator hitEffect;

	[SerializeField]
	private int animationFrameRate = 0;

	[SerializeField]
	private AudioSource shootingSound;

	[SerializeField]
	private AudioSource hitSound;

	private Transform cachedTransform;
	private int layerMask;

	private float shootingTime;

	private PackedSprite muzzle;

	private float muzzleDelay;
	private const float ContinuosMuzzleDelay = 0.2f;
	private const float OneShotMuzzleDelay = 0.05f;

    public override void Shoot( GameObject target )
	{
	    if( target && !IsManuallyDisabled )
		{
			shootingTime = Time.time;

			// Impact: Fire rays around, if intended
			for( int currentRay = -supplementalScanRays; currentRay <= supplementalScanRays; ++currentRay )
			{
				// The loop casts 2n+1 rays: with supplementalScanRays 2 and angleChangePerRay 10,
				// rays leave at -20, -10, 0, 10 and 20 degrees around world up from the direct
				// line to the target.
				Vector3 direction = (target.transform.position - cachedTransform.position);
				direction.Normalize();
			
				Quaternion angle = Quaternion.AngleAxis( currentRay * angleChangePerRay, Vector3.up );
				direction = angle * direction;
		
				RaycastHit hit = new RaycastHit();
				if( Physics.Raycast( cachedTransform.position, direction, out hit, CurrentRange, layerMask ) )
				{
					// BroadcastMessage reaches every component on the hit object and its children;
					// a target hit by several rays is damaged once per ray.
					hit.collider.gameObject.BroadcastMessage( "ApplyTypedDamage", CurrentDamage );
					AudioManager.Instance.PlayOneShotEffect( hitSound );
					// The hit effect is parented to the hit object so it moves with it.
					hitEffect.SpawnInstance( hit.collider.transform.position, Quaternion.identity, hit.collider.gameObject.transform );
				}

				Debug.DrawLine( transform.position, transform.position + direction * CurrentRange, Color.yellow, 0.3f );
			}
			
			AudioManager.Instance.PlayOneShotEffect( shootingSound );
		}
    }

    void Update()
	{
		// The muzzle stays visible while shots come within muzzleDelay of each other, and hides on
		// the first frame after that gap.
		if( Time.time - shootingTime < muzzleDelay )
		{
			if( muzzle.IsHidden() )
			{
				muzzle.Hide( false );

				// Random.Range with ints excludes the upper bound, so the default range 0 to 4
				// picks frames 0 to 3.
				if( oneShotAnimation )
				{
					// Select a random animation frame in the given range
					int randomAnimationFrame = Random.Range( (int)oneShotAnimationRange.x, (int)oneShotAnimationRange.y );
					muzzle.DoAnim( 0 ); // "sets repeat-mode to PLAY_ONCE_AND_HIDE"
					muzzle.SetCurFrame( randomAnimationFrame );
				}
				else
				{
					muzzle.PlayAnim( 0 );
					muzzle.SetFramerate( animationFrameRate );
				}
			}
		}
		else
			if( ! muzzle.IsHidden() )
			{
				muzzle.Hide( true );
			}
	}

	void Start()
	{
		cachedTransform = transform;

		int alienLayer = LayerMask.NameToLayer( "AlienLayer" );
		int alienProjectiles = LayerMask.NameToLayer( "AlienProjectile" );
		int asteroidLayer = LayerMask.NameToLayer( "AsteroidLayer" );

		AssertUtility.Check( alienLayer != 0, "Alien layer mask is not valid" );
		AssertUtility.Check( alienProjectiles != 0, "AlienWeapons layer mask is not valid" );
		AssertUtility.Check( asteroidLayer != 0, "Asteroid layer mask is not valid" );
		AssertUtility.IsValid( hitEffect, gameObject, "hitEffect" );

		int alienLayerMask = 1 << alienLayer;
		int alienWeaponLayerMask = 1 << alienProjectiles;
		int asteroidLayerMask = 1 << asteroidLayer;

		// Raycasts in Shoot hit only colliders on these three layers.
		layerMask = alienLayerMask | alienWeaponLayerMask | asteroidLayerMask;

		// Get muzzle
		muzzle = FindShootingPivot( shootingEffectHost, muzzleName ).GetComponent<PackedSprite>();
		AssertUtility.IsValid( muzzle, gameObject, "muzzle" );

		// One-shot muzzle setup
		muzzle.SetFramerate( animationFrameRate );
		// The muzzle starts hidden so that Update shows it only after a shot.
		muzzle.Hide( true );

		if( oneShotAnimation )
			muzzleDelay = OneShotMuzzleDelay;
		else
			muzzleDelay = ContinuosMuzzleDelay;
	}
}
