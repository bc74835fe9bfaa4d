/*
 * Moves a fired projectile toward the target given to SetTarget, damages what it collides with,
 * and removes itself on impact or after lifetime. Direct mode gives the rigidbody one velocity
 * change, while homing mode steers the transform toward the target each physics step. As a faction
 * it also takes per-second damage from the areas of effect it is inside.
 */
using UnityEngine;

[RequireComponent( typeof( Rigidbody ) )]
public class Projectile : Faction
{
    // Mode of flight
    public enum TargetingMode
    {
        direct,
        homingToInitialTarget
    }
    public float lifetime = 5.0f;
    public float speed = 1.0f;
    public TargetingMode targetingMode;
    private Damage damage = new Damage();
    public GameObject detonationExplosion;
    private float missileTimer = 0;
    private bool detonated = false;
    private GameObject activeTarget;
    private Vector3 direction;
    private Rigidbody projectilePhysicsBody;
    private bool forceAdded = false;
    public AudioSource flightSound;

    // Sets the mode, how the target is achieved.
    // Must be called immediately after the projectile
    // has been created, because the projectile reads
    // target position and turn
    public void SetTarget( GameObject target )
    {
        activeTarget = target;
        // Direction and facing are fixed here, so direct mode flies toward where the target was at
        // this call.
        direction = (target.transform.position - transform.position).normalized;
        transform.LookAt( target.transform.position );
    }

    protected override void OnDestruct()
    {
    }

    protected override void OnEnterAreaOfEffect()
    {
    }
    protected override void OnLeaveAreaOfEffect()
    {
    }

    protected void Start()
    {
        base.Start();
        projectilePhysicsBody = GetComponent<Rigidbody>();
        AudioManager.Instance.PlayLoop( flightSound, gameObject );
    }
    void OnCollisionEnter( Collision collision )
    {
        // DontRequireReceiver lets the projectile hit objects without an ApplyTypedDamage handler
        // and raise no error.
        collision.gameObject.SendMessage( "ApplyTypedDamage", damage, SendMessageOptions.DontRequireReceiver );
        Detonate();
    }
    void Detonate()
    {
        // The flag keeps a second collision, before the delayed Destroy takes effect, from
        // spawning another explosion.
        if( ! detonated )
        {
            if( detonationExplosion )
                Instantiate( detonationExplosion, transform.position, transform.rotation );
            PlayDeathSound();
            Destroy( gameObject );
            detonated = true;
        }
    }

    /// <summary>
    /// ProjectileShooter reaches this private method through SendMessage right after spawning.
    /// </summary>
    void SetDamage( Damage damageOnHit )
    {
        damage = damageOnHit;
    }

    void OnDrawGizmos()
    {
        if( activeTarget )
        {
            Gizmos.color = new Color( 1.0f, 0.0f, 0.0f, 0.1f );
            Gizmos.DrawSphere( activeTarget.transform.position, 0.06f );
            Gizmos.DrawLine( activeTarget.transform.position, activeTarget.transform.position + direction );
        }
    }

    void FixedUpdate()
    {
        // Direct mode needs a single impulse; after it the rigidbody keeps its velocity.
        if( forceAdded )
            return;

        if( targetingMode == TargetingMode.direct )
        {
            projectilePhysicsBody.AddForce( direction * speed, ForceMode.VelocityChange );
            forceAdded = true;
        }
        else
            if( targetingMode == TargetingMode.homingToInitialTarget )
        {
            // If the target is gone, the last direction is kept and the projectile flies straight
            // on.
            if( activeTarget )
            {
                direction = (activeTarget.transform.position - transform.position).normalized;
                transform.LookAt( activeTarget.transform.position );
            }

            transform.position += direction * Time.deltaTime * speed;
        }
    }

    void Update()
    {
        // Default hit damage
        Damage damage = new Damage();
        // Per-second area damage is scaled by frame time: 10 physical per second at a 0.02 s frame
        // applies 0.2.
        damage.Physical = CumulativeAreaOfEffect.damagePerSecondInArea.Physical * Time.deltaTime;
        damage.Energy = CumulativeAreaOfEffect.damagePerSecondInArea.Energy * Time.deltaTime;
        if( damage.Physical > 0 || damage.Energy > 0 )
            ApplyTypedDamage( damage );

        missileTimer += Time.deltaTime;

        // This despawn removes projectiles that never hit anything; it does not go through
        // Detonate.
        if( missileTimer > lifetime )
        {
            // Despawn
            Destroy( gameObject );
        }
    }
}
