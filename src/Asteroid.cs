/*
 * An asteroid faction that drifts with a given velocity and spin until it hits something. Each
 * frame it moves, dies and damages the habitat if it is within HitDistance of it, and then checks
 * the nearest alien, satellite, satellite projectile and alien projectile from the level's lists.
 * It damages any of these that overlap it and dies. It ignores areas of effect and reports to the
 * statistics collector when damage kills it.
 */
using UnityEngine;

public class Asteroid : Faction 
{
    private const float HitDistance = 1.5F;

    [SerializeField]
    private Damage damage;
    [SerializeField]
    private float accuracyDistortion = 3.0F;

    private Vector3 direction = Vector3.zero;
    private Vector3 habitatPosition = Vector3.zero;
    private Habitat habitat = null;
    private Transform cachedTransform;

    private Vector3 velocity;
    private float rotationSpeed = 60.0F;
    private Vector3 rotationAxis;

    IngameLevel level;

    public void SetVelocity(Vector3 velocity, float rotationSpeed)
    {
        this.velocity = velocity;
        this.rotationSpeed = rotationSpeed;
    }

    // Use this for initialization
    void Start () 
    {
        base.Start();
        this.rotationAxis = Random.insideUnitSphere;
        this.level = GameObject.Find("Level").GetComponent<IngameLevel>();
        this.habitat = MainGameLogic.FindGameLogic().GetHabitat();
        this.habitatPosition = MainGameLogic.FindGameLogic().GetHabitatPosition();
        this.direction = this.habitatPosition + Random.insideUnitSphere * this.accuracyDistortion - this.transform.position;
        this.direction.Normalize();

        cachedTransform = this.transform;
    }
	
	// Update is called once per frame
	void Update () 
    {
        this.transform.position += this.velocity * Time.deltaTime;
        this.transform.Rotate(rotationAxis, rotationSpeed * Time.deltaTime);

        if (Vector3.Distance(this.habitatPosition, this.cachedTransform.position) < HitDistance)
        {
            // Destroy takes effect at the end of the frame, so the collision checks below still
            // run. A later InstantDeath call does nothing because health is already 0.
            InstantDeath(0.0F);

            if (this.habitat)
            {
                this.habitat.ApplyTypedDamage(damage);
            }
        }

        GameObject closestAlien = this.FindClosest(level.Aliens, cachedTransform.position, this.gameObject);
        GameObject closestSatellite = this.FindClosest(level.Satellites, cachedTransform.position, this.gameObject);
        GameObject closestSatelliteProjectile = this.FindClosest(level.SatelliteProjectiles, cachedTransform.position, this.gameObject);
        GameObject closestAlienProjectile = this.FindClosest(level.AlienProjectiles, cachedTransform.position, this.gameObject);

        CheckHit(closestAlien);
        CheckHit(closestSatellite);
        CheckHit(closestSatelliteProjectile);
        CheckHit(closestAlienProjectile);
	}

    private void CheckHit(GameObject target)
    {
        if (target != null)
        {
            // Fallback radius for targets without a SphereCollider.
            float targetRadius = 0.1F;

            SphereCollider collider = target.GetComponent<SphereCollider>();

            if (collider)
            {
                targetRadius = collider.radius;
            }

            // 0.5 is the asteroid's own assumed radius. Example: a target collider radius of 0.3
            // gives 0.8, so a hit needs a squared distance below 0.64.
            float combinedRadius = 0.5F + targetRadius;
            
            if (Vector3.SqrMagnitude(this.cachedTransform.position - target.transform.position) < combinedRadius * combinedRadius)
            {
                // The damage goes through the target's Faction, so that target's damage factors
                // and area effects apply to it.
                target.GetComponent<Faction>().ApplyTypedDamage(damage);
                this.InstantDeath(0.0F);
            }
        }
    }

    /// <summary>
    /// Returns the nearest non-null object other than objectToExclude by comparing squared
    /// distances. It returns null for an empty array.
    /// </summary>
    private GameObject FindClosest(GameObject[] objects, Vector3 position, GameObject objectToExclude)
    {
        GameObject result = null;
        float minDistance = float.PositiveInfinity;

        foreach (var obj in objects)
        {
            if (obj != null)
            {
                float distance = Vector3.SqrMagnitude(obj.transform.position - position);

                if (distance < minDistance && objectToExclude != obj)
                {
                    result = obj;
                    minDistance = distance;
                }
            }
        }

        return result;
    }

	protected override void OnLeaveAreaOfEffect()
	{
        Logger.DebugLog("Asteroid does not react to area of effect!");
	}

	protected override void OnEnterAreaOfEffect()
	{
        Logger.DebugLog("Asteroid does not react to area of effect!");
	}

    protected override void OnApplyDamage(Damage damage)
    {
        // Only kills through ApplyTypedDamage are counted. The InstantDeath on collision does not
        // call OnApplyDamage, and once health is 0 no further damage reaches here.
        if (IsDead())
        {
            StatisticsCollector.Instance.AsteroidDestroyed();
        }
    }

    protected override void OnDestruct()
    {
    }
}
