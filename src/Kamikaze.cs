/*
 * Alien behaviour that polls its surroundings every half second and ends in self-destruction.
 * Reaching the kill zone plays an attack animation and sound, waits 0.1 seconds, damages the
 * habitat and then detonates. Otherwise, a satellite closer than detonationRange triggers an
 * immediate detonation. Detonation spawns the effect, plays the explosion sound and destroys the
 * object after a short delay, and doChecking stops the polling loop.
 */
using UnityEngine;
using System.Collections;


public class Kamikaze : MonoBehaviour
{
    private const float CheckRangeDelay = 0.5f;         // delay betweeen gameobject checks in seconds
    private const float DestroyModelDelay = 0.05f;      // object despawn delay after successfull kamikaze in seconds    

    [SerializeField]
    private Damage damageToHabitat;
    [SerializeField]
    private GameObject detonationEffect;
    [SerializeField]
    private Animation attackToHabitat;
    [SerializeField]
    private AudioSource attackSound;
    [SerializeField]
    private AudioSource explosionSound;

    [SerializeField]
    private float detonationRange = 1f;
    [SerializeField]
    private string attackAnimationName = string.Empty;

    private AlienNavigator alienNavigator;
    private Transform cachedTransform;

    /// <summary>
    /// Cleared on either path, so the loop exits after its current wait and never starts a second
    /// attack or detonation.
    /// </summary>
    private bool doChecking = true;

    private void Start()
    {
        alienNavigator = GetComponent<AlienNavigator>();
        AssertUtility.IsValid(alienNavigator, gameObject, "alienNavigator");
        cachedTransform = transform;
        StartCoroutine(CheckKamikaze());
    }

    private void DoKamikaze()
    {
        doChecking = false;

        if (detonationEffect)
        {
            Instantiate(detonationEffect, transform.position, transform.rotation);
        }

        AudioManager.Instance.PlayOneShotEffect(explosionSound);
        Destroy(gameObject, DestroyModelDelay);
    }

    private IEnumerator DoAttackHabitat()
    {
        attackToHabitat.Play(attackAnimationName);
        AudioManager.Instance.PlayOneShotEffect(attackSound);

        yield return new WaitForSeconds(0.1f);

        
        MainGameLogic gameLogic = MainGameLogic.FindGameLogic();
        Habitat habitat = gameLogic.GetHabitat();

        // Without a habitat, no damage is applied and the alien does not detonate on this path.
        if (habitat)
        {
            habitat.ApplyTypedDamage(damageToHabitat);
            DoKamikaze();
        }
    }

    private IEnumerator CheckKamikaze()
    {
        while (doChecking)
        {
            if (alienNavigator.InKillZone())
            {
                doChecking = false;
                StartCoroutine(DoAttackHabitat());
            }
            else if (detonationRange != 0f)
            {
                // Runs only for a nonzero detonationRange, and the closest Satellite-tagged object
                // must lie strictly inside that distance.
                GameObject closestSatellite = TransformUtility.ClosestGameobjectWithTag(cachedTransform.position, "Satellite", gameObject);
                if (closestSatellite && Vector3.Distance(closestSatellite.transform.position, cachedTransform.position) < detonationRange)
                {
                    DoKamikaze();
                }
            }
            yield return new WaitForSeconds(CheckRangeDelay);
        }
    }
}
