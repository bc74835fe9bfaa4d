/*
 * Repair satellite that, every 0.3 seconds, heals the most damaged repairable satellites within
 * range and aims one ray renderer at each. A coroutine started in Start does the scan, ranks
 * candidates by health ratio, and keeps a looping sound running while anything is being healed.
 * OnDestroy clears the flag that ends the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RepairStation : ResourceSatellite 
{
	const float CheckRepairTargetDelay = 0.3f;		// delay betweeen checks for new targets in seconds

    [SerializeField]
    private AudioSource soundEffect;

	[SerializeField]
	private float range = 1f;
	[SerializeField]
	private float healAmount = 1f;

	[SerializeField]
	private int maxHealTargets = 1;

	/// <summary>
	/// Collected from children in Start; index i belongs to the i-th heal target, so there must be
	/// at least maxHealTargets of them.
	/// </summary>
	private RayRenderer[]  rayRenderers;
    private AudioSource soundEffectHandle;
    

	private bool doChecking = true;

	private IEnumerator RepairTargetChecker()
	{
		Transform cachedTransform = transform;

		while (doChecking)
		{
			Vector3 currentPosition = cachedTransform.position;
            // Every tagged satellite is fetched and then filtered by distance; only those that
            // allow repair and are below full health are queued.
            GameObject[] satellitesInRange = GameObject.FindGameObjectsWithTag("Satellite");

			List<Faction> repairQueue = new List<Faction>();
            foreach (GameObject satellite in satellitesInRange)
			{
                if (satellite != gameObject)
                {
                    float distance = Vector3.Distance(satellite.transform.position, currentPosition);
                    if (distance < range)
                    {
                        Faction faction = satellite.GetComponent<Faction>();
                        AssertUtility.IsValid(faction, gameObject, "faction");

                        if (faction.AllowRepair && faction.HealthLeftRatio() < 1.0f)
                        {
                            repairQueue.Add(faction);
                        }
                    }
                }
			}

			if (repairQueue.Count > 0)
			{
				// sort the queue
				repairQueue.Sort(delegate(Faction a, Faction b) { return a.HealthLeftRatio().CompareTo(b.HealthLeftRatio()); });

				// The ascending sort puts the lowest health ratio first. With maxHealTargets 2 and
				// ratios 0.8, 0.3 and 0.5, the satellites at 0.3 and 0.5 are healed.
				for (int i = 0; i < maxHealTargets ; ++i)
				{
					// if we are out of targets, remove lasers
					if (repairQueue.Count <= i)
					{
						rayRenderers[i].SetTarget(null);
						continue;
					}

					repairQueue[i].Heal(healAmount);
					rayRenderers[i].SetTarget(repairQueue[i].gameObject.transform);
                    // The loop is started once and its handle kept, so later cycles do not stack
                    // extra copies.
                    if (!soundEffectHandle)
                    {
                        soundEffectHandle = AudioManager.Instance.PlayLoop(soundEffect, gameObject);
                    }
				}
			}
			else
			{
				// Rays are cleared only when no target is found at all; with a non-empty queue,
				// rays beyond maxHealTargets keep their previous target.
				for (int i = 0; i < rayRenderers.Length; ++i)
				{
					rayRenderers[i].SetTarget(null);
				}
                if (soundEffectHandle)
                {
                    AudioManager.Instance.EndLoop(soundEffectHandle);
                    soundEffectHandle = null;
                }
			}

			yield return new WaitForSeconds(CheckRepairTargetDelay);
		}
	}

	private void Start()
	{
		base.Start();
		rayRenderers = GetComponentsInChildren<RayRenderer>();
		AssertUtility.Check(rayRenderers.Length <= 3, "Repair ray has wrong number of ray renderers");
		AssertUtility.Check(maxHealTargets <= 3, "Repair has ray too many heal targets");
		StartCoroutine(RepairTargetChecker());
	}

	private void OnDestroy()
	{
		doChecking = false;
	}
}
