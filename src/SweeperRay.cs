using UnityEngine;

public class SweeperRay : Weapon
{
	[SerializeField]
	private RayRenderer sweeperRayRenderer;

	[SerializeField]
	private float shootingTime = 1.0f;

	[SerializeField]
	private float reloadTime = 1.0f;

	[SerializeField]
	private float rotationSpeed = 50.0f;

	[SerializeField]
	private AudioSource soundEffect;

	private MainGameLogic gameLogic;

	private Transform cachedTransform;
	private Transform shootingTarget;
	private int layerMask;
	private float shootingTimer;

	private Transform turretTransform;

	private bool rayOn;


	#region Weapon Interface Implementation

	/// <summary>
	/// Enables or disable the weapon if a alien has entered its radius.
	/// </summary>
	/// <param name="target">The target enemy that enterd the radius.</param>
	public override void Shoot ( GameObject target )
	{
		AssertUtility.Warning( "Shoot called for Sweeper. Sweeper should use autoshoot." );
	}

	#endregion Weapon Interface Implementation


	private void Start()
	{
		// Build mask for scanning aliens
		this.layerMask = this.AliensAndAliensWeaponsMask();

		this.gameLogic = MainGameLogic.FindGameLogic();
		AssertUtility.IsValid( this.gameLogic, gameObject, "gameLogic" );

		AssertUtility.IsValid( this.sweeperRayRenderer, gameObject, "sweeperRayRenderer" );

		// Save a variable to access the cached transform for all the script
		this.cachedTransform = this.gameObject.transform;

		// Create a dummy object to use as target for the ray renderer.
		GameObject target = new GameObject( "SweeperTargetPivot" );
		target.transform.parent = this.gameObject.transform;
		this.shootingTarget = target.transform;

		// Get a transform so we can set the ray position
		ControllableWeaponTurret weaponTurret = this.GetComponentInChildren<ControllableWeaponTurret>();
		AssertUtility.IsValid( weaponTurret, gameObject, "turret" );
		this.turretTransform = weaponTurret.gameObject.transform;

		// Set place dummy object as ray target
		this.sweeperRayRenderer.SetTarget( this.shootingTarget );
	}

	private void ApplyRay ( Vector3 startPosition, Vector3 direction, float distance )
	{
		if ( !this.rayOn ) {
			this.rayOn = true;
			AudioManager.Instance.PlayOneShotEffect( soundEffect );
		}

		// Apply damge to all hits
		RaycastHit[] hits = Physics.RaycastAll( startPosition, direction, distance, this.layerMask );
		foreach ( RaycastHit hit in hits ) {
			hit.collider.gameObject.SendMessage( "ApplyTypedDamage", CurrentDamage.Scaled( Time.deltaTime ), SendMessageOptions.DontRequireReceiver );
		}
		Debug.DrawLine( startPosition, startPosition + direction * distance, Color.yellow );
	}

	#region Mono Behaviour Overrides

	/// <summary>
	/// Update this enabled instance.
	/// </summary>
	private void Update()
	{
		if ( this.IsManuallyDisabled ) {
			// A negative timer counts as reload time, so re-enabling waits one full reload before
			// firing.
			this.shootingTimer = -this.reloadTime;
			this.sweeperRayRenderer.SetTarget( null );
			this.rayOn = false;
		}

		// Rotate main pivot
		float rotAmount = -Time.deltaTime * this.rotationSpeed;
		this.turretTransform.Rotate( Vector3.up, rotAmount );

		// Get turrent direction
		Vector3 rayDirection = this.turretTransform.rotation * Vector3.forward;

		// Position the ray's target's position
		this.shootingTarget.position = this.cachedTransform.position + ( rayDirection * ( this.CurrentRange - 1.25f ) );
		this.shootingTarget.position += new Vector3( 0.0f, 0.85f, 0.0f );

		// Rotate ray renderer to face where we're shooting
		this.sweeperRayRenderer.transform.Rotate( Vector3.up, rotAmount );

		// Shoot for at set time, then do a reload.
		this.shootingTimer += Time.deltaTime;
		if ( this.shootingTimer <= this.shootingTime ) {
			// During reload the turret keeps turning but no damage is applied.
			if ( this.shootingTimer > 0.0f ) {
				// Re-enable ray renderer
				if ( !this.sweeperRayRenderer.HasTarget ) {
					this.sweeperRayRenderer.SetTarget( this.shootingTarget );
				}

				// Shoot ray
				this.ApplyRay( cachedTransform.position, rayDirection, this.CurrentRange );
			}
		} else {
			// Disable ray renderer
			this.sweeperRayRenderer.SetTarget( null );

			// Start reloading
			this.shootingTimer = -this.reloadTime;
			// Resetting rayOn lets the sound play again at the start of the next firing phase.
			this.rayOn = false;
		}
	}

	#endregion Mono Behaviour Overrides
}
