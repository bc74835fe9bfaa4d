/*
 * Spawns projectileCount projectiles at a named pivot, hands each the target and the weapon's
 * current damage by SendMessage, and plays one shooting sound per volley.
 */
using UnityEngine;

public class ProjectileShooter : Weapon
{
	[SerializeField]
	private GameObject projectile;

	[SerializeField]
	private int projectileCount = 1;

	[SerializeField]
	private string shootingPivotName = "ShootingPivot";

	[SerializeField]
	private GameObject shootingPivotHost;

	[SerializeField]
	private AudioSource shootingSound;

	private Transform shootingPivot;

    public override void Shoot( GameObject target )
	{
	    if( target && !IsManuallyDisabled )
		{
			for( int i = 0; i < projectileCount; i++ )
			{
				// Each copy is offset by its index: the third one (i = 2) starts 0.2 to the side
				// and 2 units above the pivot.
				GameObject currentProjectile = (GameObject)Instantiate( projectile, shootingPivot.position + new Vector3( i * 0.1f, i, 0.0f), transform.rotation );
				currentProjectile.SendMessage( "SetTarget", target );
				currentProjectile.SendMessage( "SetDamage", CurrentDamage );
			}
			
			AudioManager.Instance.PlayOneShotEffect( shootingSound );
		}
    }

	void Start()
	{
		if(! projectile.GetComponent<Projectile>() )
		{
			Debug.LogError( "GameObject that is assigned as projectile does not contain Projectile component. Error while initializing: " + gameObject.name );
		}

		shootingPivot = FindShootingPivot( shootingPivotHost, shootingPivotName );
	}

}
