/*
 * A satellite weapon that links itself by rays to nearby satellites and damages every alien or
 * alien weapon crossing those rays. A coroutine started in Start rechecks the links every 0.3
 * seconds. It gathers other satellites in range, skips beam links that already link back to this
 * one, sorts the rest by distance and keeps the nearest maxBeamTargets, setting one RayRenderer
 * per slot. Update casts along each current link every frame and applies damage scaled to the
 * frame time. It also starts or stops a looping sound depending on whether any link exists. A
 * direct Shoot call only logs a warning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeamLinkRay : Weapon
{
    private const float CheckTargetsDelay = .3F;

    [SerializeField]
    private int maxBeamTargets = 1;

    [SerializeField]
    private AudioSource beamLinkEstablishedSound;
    [SerializeField]
    private AudioSource beamLinkActiveSound;
    [SerializeField]
    private AudioSource hitSound;

    private RayRenderer[] rayRenderers;
   
    private Transform cachedTransform;
    private int layerMask;

    private AudioSource activeSoundHandle;


    private bool doChecking = true;

    private List<Transform> currentLinks = new List<Transform>();
    private List<Transform> possibleLinks = new List<Transform>();

    /// <summary>
    /// A manually disabled beam link reports itself as linked to everyone, so other beam links
    /// never pick it as a target. Its own checker also finds no candidates.
    /// </summary>
    public bool IsLinked(BeamLinkRay beamLink) 
    {
        if (IsManuallyDisabled)
        {
            return true;
        }
        return currentLinks.Contains(beamLink.transform);
    }

    public override void Shoot(GameObject target)
    {
        AssertUtility.Warning("Shoot called for BeamLink. Bealink should use autoshoot.");
    }

    private void CheckLinksInRange()
    {
        Vector3 currentRayPosition = cachedTransform.position;
        GameObject[] satellites = GameObject.FindGameObjectsWithTag("Satellite");

        foreach (GameObject satellite in satellites)
        {
            float distance = Vector3.Distance(satellite.transform.position, currentRayPosition);


            if (distance < CurrentRange)
            {
                Satellite sat = satellite.GetComponent<Satellite>();

                // Excludes the satellite this ray is mounted on.
                if (sat && sat != GetComponent<Satellite>())
                {
                    BeamLinkRay beamLink = satellite.GetComponent<BeamLinkRay>();

                    if (beamLink)
                    {
                        // A beam link that already counts this one among its links is skipped, so
                        // the ray between the two is drawn from one side only.
                        if (!beamLink.IsLinked(this))
                        {
                            possibleLinks.Add(beamLink.gameObject.transform);
                        }
                    }
                    else
                    {
                        possibleLinks.Add(satellite.transform);
                    }
                }
            }
        }
    }

    IEnumerator BeamLinkTargetChecker()
    {
        while (doChecking)
        {
            // Snapshot of the previous links, used below to play the "established" sound only for
            // new targets.
            List<Transform> oldLinks = new List<Transform>(currentLinks);
            possibleLinks.Clear();
            if (!IsManuallyDisabled)
            {
                CheckLinksInRange();
            }

			if(possibleLinks.Count > 0)
            {
                // Sorted by distance from this ray, so the nearest candidates take the limited
                // slots.
                possibleLinks.Sort((a, b) =>
                    {
                        float distanceOfA = Vector3.Distance(cachedTransform.position, a.position);
                        float distanceOfB = Vector3.Distance(cachedTransform.position, b.position);
                        return distanceOfA.CompareTo(distanceOfB);
                    });
            }

            currentLinks.Clear();
            for (int i = 0; i < maxBeamTargets; ++i)
            {
                // Slots without a candidate get a null target, which clears their renderer.
                // Example: with maxBeamTargets 3 and two candidates, renderers 0 and 1 aim at the
                // two nearest and renderer 2 is cleared.
                if (possibleLinks.Count <= i)
                {
                    rayRenderers[i].SetTarget(null);
                }
                else
                {
                    rayRenderers[i].SetTarget(possibleLinks[i].transform);
                    currentLinks.Add(possibleLinks[i].transform);

                    bool isNew = true;
                    foreach (Transform ray in oldLinks)
                    {
                        if (ray == currentLinks[i])
                        {
                            isNew = false;
                            break;
                        }
                    }

                    if (isNew)
                    {
                        AudioManager.Instance.PlayOneShotEffect(beamLinkEstablishedSound);
                    }
                }

            }

            // Wait until next check...
            yield return new WaitForSeconds(CheckTargetsDelay);
        }
    }

    void Update()
    {
        ApplyRays();

        // The looping sound starts once while links exist and stops when the last link drops. The
        // handle is cleared so the sound can start again later.
        if(currentLinks.Count > 0)
        {
            if (!activeSoundHandle)
            {
                activeSoundHandle = AudioManager.Instance.PlayLoop(beamLinkActiveSound, gameObject);
            }
        }
        else if(activeSoundHandle)
        {
            AudioManager.Instance.Stop(activeSoundHandle);
            activeSoundHandle = null;
        }
    }

    void ApplyRays()
    {
        foreach (Transform ray in currentLinks)
        {
            if (ray)
            {
                Debug.DrawLine(cachedTransform.position, ray.position + new Vector3(0, 0.5F, 0), 
                    Color.yellow);

                Vector3 targetPosition = ray.position;

                float distance = Vector3.Distance(cachedTransform.position, targetPosition);
                Vector3 direction = targetPosition - cachedTransform.position;
                direction.Normalize();

                // RaycastAll returns every collider on the segment, so all aliens between the two
                // ends take damage, not just the first.
                RaycastHit[] hits = Physics.RaycastAll(cachedTransform.position, direction, distance, layerMask);

                for (int i = 0; i < hits.Length; i++)
                {
                    RaycastHit hit = hits[i];
                    // CurrentDamage is per second and is scaled by frame time. Example: 10 energy
                    // per second at deltaTime 0.02 gives 0.2 per hit per frame. The weapon type is
                    // set after Scaled because Scaled returns Undefined, and the BeamLink tag is
                    // what lets Alien count beam-link kills.
                    Damage scaledDamage = CurrentDamage.Scaled(Time.deltaTime);
                    scaledDamage.weaponType = Damage.WeaponType.BeamLink;
                    // DontRequireReceiver lets the ray pass over hit objects that have no
                    // ApplyTypedDamage.
                    hit.collider.gameObject.SendMessage("ApplyTypedDamage", scaledDamage, SendMessageOptions.DontRequireReceiver);

                    AudioManager.Instance.PlayIfSilent(hitSound);
                }
            }
        }
    }

    void Start()
    {
        cachedTransform = transform;
        rayRenderers = GetComponentsInChildren<RayRenderer>();

        AssertUtility.Check(maxBeamTargets <= 3, "BeamLinkRay has too many targets");
        // The checker indexes rayRenderers up to maxBeamTargets - 1, so at least that many
        // renderers are needed.
        AssertUtility.Check(rayRenderers.Length >= maxBeamTargets, "BeamLink ray has wrong number of ray renderers");

        layerMask = AliensAndAliensWeaponsMask();

        // Started last because the coroutine uses cachedTransform and rayRenderers on its first
        // pass.
        StartCoroutine(BeamLinkTargetChecker());
    }
}
