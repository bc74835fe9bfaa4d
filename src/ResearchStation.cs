/*
 * Adds one research point to the active level session every researchPointGenerateTimeStep seconds,
 * waiting a full step before the first point. It plays a one-shot sound on start, and OnDestroy
 * ends the loop.
 */
using UnityEngine;
using System.Collections;

public class ResearchStation : ResourceSatellite
{
    [SerializeField]
    private AudioSource soundEffect;

    [SerializeField]
	private float researchPointGenerateTimeStep = 1.0f;
	
	private bool doChecking = true;		// set to false to stop research point updater

	private IEnumerator ResearchPointUpdater()
	{
		while (doChecking)
		{
			yield return new WaitForSeconds(researchPointGenerateTimeStep);
			LevelCycle.Instance.ActiveLevelSession.ChangeResearchPoints(1);
		}
	}

	private void OnDestroy()
	{
		doChecking = false;
	}

	private void Start()
	{
		base.Start();
		StartCoroutine(ResearchPointUpdater());
        AudioManager.Instance.PlayOneShotEffect(soundEffect);
	}
}
