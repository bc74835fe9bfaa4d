using UnityEngine;

public class RayShooter : Weapon
{
	public float rayDuration = 1.0f;
	public bool damageIsRelativeToDistance;
	public AudioSource raySound;

	private RayRenderer rayRenderer;
	private float rayEndtime;
	private GameObject rayTarget;
	private Damage scaledDamage;
	private AudioSource audioHandle;

	#region Weapon Interface Implementation

	public override void Shoot ( GameObject target )
	{
		if ( this.IsManuallyDisabled ) {
			// A disabled weapon drops its target, so the next Update stops damage and sound even
			// while rayEndtime is still ahead.
			this.rayTarget = null;
		}
		else if ( target ) {
			// *** Ray logic for firing. *** //
			this.rayEndtime = Time.time + this.rayDuration;
			this.rayTarget = target;

			// Start sound
			if ( !this.audioHandle ) {
				this.audioHandle = AudioManager.Instance.PlayLoop( raySound, gameObject );
			}
		} else {
			this.rayTarget = null;
		}
	}

	#endregion Weapon Interface Implementation


	private void Start ()
	{
		this.rayRenderer = this.GetComponentInChildren<RayRenderer>();
		AssertUtility.IsValid( this.rayRenderer, gameObject, "rayRenderer" );

		// Prepare the scaled-by-time-delta damage for applying to targets
		this.scaledDamage = new Damage();
	}

	private void ApplyRayEffect ()
	{
		if ( this.rayTarget ) {
			// Scale the damage based on how long has passed since last frame
			this.scaledDamage.Physical = this.CurrentDamage.Physical * Time.deltaTime;
			this.scaledDamage.Energy = this.CurrentDamage.Energy * Time.deltaTime;

			// Scale damage for distance effect
			if ( this.damageIsRelativeToDistance ) {
				float distance = Vector3.Distance( this.rayTarget.transform.position, this.transform.position );
				// Full damage at the muzzle falls linearly to zero at CurrentRange; with range 10
				// and distance 4, 60 percent is applied.
				float distanceModifier = Mathf.Clamp( 1.0f - ( distance / this.CurrentRange ), 0.0f, 1.0f );

				this.scaledDamage.Physical *= distanceModifier;
				this.scaledDamage.Energy *= distanceModifier;
			}

			// Directly apply damage to target, we don't need to wait for phsyical collisions anymore
			this.rayTarget.SendMessage( "ApplyTypedDamage", this.scaledDamage );

			// Always tell the ray to update
			this.rayRenderer.SetTarget(this.rayTarget.transform);
		} else {
			// Stop sound
			AudioManager.Instance.Stop( this.audioHandle );
			// Clearing the handle lets the next Shoot start a fresh loop.
			this.audioHandle = null;

			// Notify the ray that is should no longer draw itself.
			this.rayRenderer.SetTarget(null);
		}
	}

	#region Mono Behaviour Overrides

	private void Update ()
	{
		// The ray stays active up to and including the frame where Time.time reaches rayEndtime.
		if ( this.rayEndtime >= Time.time ) {
			this.ApplyRayEffect();
		} else {
			// Check for null just in-case a call to Shoot() was made after this Update() method is called, causing the rayTarget variable to be currently assigned rather than null.
			// Not really needed since the Rays are all updated before this, but its a precaution incase the update order ever changes.
			if ( this.rayTarget ) {
				this.rayTarget = null;

				// Stop sound
				AudioManager.Instance.Stop( this.audioHandle );
				this.audioHandle = null;
			}
			this.rayRenderer.SetTarget( null );
		}
	}

	#endregion Mono Behaviour Overrides

// DEBUG ONLY //
	private void OnDrawGizmos ()
	{
		Gizmos.color = new Color( 0.0f, 1.0f, 1.0f, 0.2f );
		Gizmos.DrawWireSphere( this.transform.position, this.CurrentRange );
	}

// DEBUG ONLY //
}
