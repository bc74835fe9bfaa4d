/*
 * A satellite bomb that explodes at the point where it was placed. Unless instantExplosion is set,
 * Start records the placed position, detaches the bomb and moves it to the habitat. Update then
 * flies it back toward that point at a fixed speed. Once within DetonationDistance, the bomb
 * destroys itself, spawns the detonation prefab at the target and hands it to its satellite slot.
 * An instant bomb starts at its target, so it detonates on its first Update.
 */
using UnityEngine;

public class BombSatellite : Satellite
{
    private const float Speed = 3.0F;
    private const float DetonationDistance = .5F;

    [SerializeField]
    private GameObject detonationPrefab;

    [SerializeField]
    private AudioSource soundEffect;

    [SerializeField]
    private bool instantExplosion;

    public bool InstantExplosion
    {
        get
        {
            return this.instantExplosion;
        }
    }

    private Transform cachedTransform;

    private Vector3 targetPosition = Vector3.zero;
    private Vector3 targetDirection = Vector3.zero;
    private Vector3 habitatPosition = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        base.Start();
        cachedTransform = this.transform;
        targetPosition = this.transform.position;

        if (!instantExplosion)
        {
            habitatPosition = MainGameLogic.FindGameLogic().GetHabitatPosition();
            // Detached so that it moves in world space, free of its slot's parent.
            this.transform.parent = null;
            this.transform.position = habitatPosition;
            targetDirection = targetPosition - cachedTransform.position;
            targetDirection.Normalize();
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (!instantExplosion)
        {
            targetDirection = targetPosition - cachedTransform.position;
            targetDirection.Normalize();
            // At 3 units per second, a target 6 units from the habitat is reached in about 2
            // seconds.
            cachedTransform.position += targetDirection * Speed * Time.deltaTime;
            cachedTransform.LookAt(targetPosition);
        }
        
        if (Vector3.Distance(cachedTransform.position, targetPosition) < DetonationDistance)
        {
            // Destroy is deferred to the end of the frame, so the spawning and slot update below
            // still run.
            Destroy(this.gameObject);

            GameObject detonation = Instantiate(detonationPrefab, targetPosition, Quaternion.identity) as GameObject;
            // For a travelling bomb the parent is null, because Start detached it, so the
            // detonation is also unparented.
            detonation.transform.parent = this.transform.parent;
            if (GetSatelliteSlot())
            {
                GetSatelliteSlot().SetSatellite(detonation);
            }

            AudioManager.Instance.PlayOneShotEffect(soundEffect);
        }
	}
}
