/*
 * A resource satellite that pays a fixed amount of money on a timer. A coroutine started in Start
 * pays out and plays a sound every moneyGenerateTimeStep seconds, and OnDestroy clears the loop
 * flag.
 */
using UnityEngine;
using System.Collections;

public class GeneratorStation : ResourceSatellite
{
    [SerializeField]
    private AudioSource generateSound;

    [SerializeField]
    private int moneyIncreasePerUpdate = 10;

    [SerializeField]
    private float moneyGenerateTimeStep = 10.0F;
    
    private bool doChecking = true;

    IEnumerator MoneyUpdater()
    {
        while (this.doChecking)
        {
			// The wait comes before the payout, so with the defaults the first 10 money arrives 10
			// seconds after Start, then every 10 seconds after that.
			yield return new WaitForSeconds(this.moneyGenerateTimeStep);

            LevelCycle.Instance.ActiveLevelSession.ChangeMoney(this.moneyIncreasePerUpdate);
            AudioManager.Instance.PlayOneShotEffect(generateSound);
        }
    }



    // Use this for initialization
    void Start()
    {
        base.Start();
        StartCoroutine(this.MoneyUpdater());
    }

    void OnDestroy()
    {
        this.doChecking = false;
    }
}
