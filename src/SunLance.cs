/*
 * Damages everything along the turret's facing direction every frame instead of shooting at chosen
 * targets, so Shoot does nothing. Start finds the SunLanceHost child as the turret, builds the
 * satellite-layer mask and starts a looping sound. Update then casts one ray the full current
 * range and sends ApplyTypedDamage to each hit object.
 */
using UnityEngine;

public class SunLance : Weapon
{
	[SerializeField]
	private Vector3 raycastOffset = Vector3.zero;

	[SerializeField]
	private AudioSource soundEffect;

	private const float CheckDelay = 0.2f;
	private Transform turret;
    private int layerMask;
	private Vector3 lanceRay = Vector3.zero;

	#region Weapon Interface Implementation

	public override void Shoot ( GameObject target )
	{
		// This weapon doesn't use target.
	}

	#endregion Weapon Interface Implementation


	#region Mono Behaviour Overrides

	private void Update ()
	{
		// Manually calculate direction because LookAt behaves weird here
		lanceRay = this.turret.TransformDirection( Vector3.forward ) * this.CurrentRange;

		// RaycastAll returns every collider along the ray, not just the first, so the lance
		// damages all objects in line.
		RaycastHit[] hits = Physics.RaycastAll( transform.position + raycastOffset, lanceRay.normalized, CurrentRange, layerMask );

		foreach ( RaycastHit hit in hits ) {
			hit.collider.gameObject.BroadcastMessage( "ApplyTypedDamage", CurrentDamage.Scaled( Time.deltaTime ), SendMessageOptions.DontRequireReceiver );
		}
	}

	private void Start()
	{
		SunLanceHost host = GetComponentInChildren<SunLanceHost>();
		turret = host.gameObject.transform;
		AssertUtility.IsValid( turret, gameObject, "turret" );

		layerMask = this.SatellitesAndSatelliteWeaponsMask();

		AudioManager.Instance.PlayLoop( soundEffect, gameObject );
	}

	private void OnDrawGizmos ()
	{
		Gizmos.color = new Color( 1.0f, 1.0f, 0.0f, 0.5f );
		Gizmos.DrawLine( transform.position, transform.position + lanceRay );
	}

	#endregion Mono Behaviour Overrides
}
