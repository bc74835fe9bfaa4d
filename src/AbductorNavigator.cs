/*
 * Moves an alien along a spline until it is inside the kill zone, then hovers while an abduction
 * effect plays and, after a delay, flies off horizontally in a random direction. The Escape
 * coroutine sets isEscaping, which switches Navigate from spline movement to straight escape
 * movement. Once escaping, it damages the target habitat and destroys itself after passing 20
 * units from the world origin.
 */
using UnityEngine;
using System;
using System.Collections;

public class AbductorNavigator : AlienNavigator
{
    /// <summary>
    /// Measured from the world origin, not from where the escape began.
    /// </summary>
    private const float DestroyDistanceLimit = 20;
    
    [SerializeField]
    private Damage abductionDamage;
    [SerializeField]
    private AudioSource raySound;
    [SerializeField]
    private AudioSourceCollection abductionSound;
    [SerializeField]
    private AudioSource escapeSound;
    [SerializeField]
    private QualityDependentCreator abductionEffectPrefab;
        
    [SerializeField]
    private float timeToStayInKillZone = 2;
       
    bool isEscaping = false;
    
	[SerializeField]
    float escapeSpeed = 1;
    
    Vector3 escapeDirection = Vector3.up;
    
    protected override void Navigate()
    {
        if (isEscaping)
        {
            transform.position += escapeDirection * escapeSpeed * Time.deltaTime;
            
            if (Vector3.Distance(transform.position, Vector3.zero) > DestroyDistanceLimit)
            {
                Destroy(gameObject);
            }
        }
        else if (!InKillZone())
        {
            // Inside the kill zone before escape starts, nothing moves, so the abductor hovers
            // through the wait.
            MoveOnSpline();
        }
    }
    
    IEnumerator Escape()
    {
        abductionEffectPrefab.SpawnInstance(transform.position, transform.rotation, transform);
        
        escapeDirection = UnityEngine.Random.onUnitSphere;
        // Zeroing y keeps the escape horizontal, and renormalizing restores unit length so
        // escapeSpeed is the actual speed.
        escapeDirection.y = 0;
        escapeDirection.Normalize();
        
        yield return new WaitForSeconds(timeToStayInKillZone);
        
        isEscaping = true;
        
        AudioManager.Instance.PlayOneShotEffect(abductionSound);
        AudioManager.Instance.PlayLoop(escapeSound,this.gameObject);
        
        // This also stops the effect spawned above, since it was parented to this transform.
        foreach (ParticleEmitter effectEmitter in GetComponentsInChildren<ParticleEmitter>())
        {
            effectEmitter.emit = false;
        }
        
        if (TargetHabitat)
        {
            TargetHabitat.ApplyTypedDamage(abductionDamage);
        }
    }
    
    void OnKillZoneReached()
    {
        AudioManager.Instance.PlayOneShotEffect(raySound);
        StartCoroutine(Escape());
    }
}
