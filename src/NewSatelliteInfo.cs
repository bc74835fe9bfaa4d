/*
 * Shows an encyclopedia popup for satellites that become available in the next level and that the
 * encyclopedia still marks as new. Start checks for such entries and, only if there is one, locks
 * UI input and starts a timed coroutine. The wait is 4.5 seconds if the investor or scientist
 * medal was awarded, and otherwise 2.8 seconds. A left click ends the wait early. Once the wait
 * ends, input is unlocked and an encyclopedia holding only the new entries is instantiated.
 * OnDisable unlocks input if it is still locked. The inputLocked flag makes sure the unlock
 * happens only once, whichever path runs first.
 */
using UnityEngine;
using System.Collections;

public class NewSatelliteInfo : MonoBehaviour
{
    [SerializeField]
    private Encyclopedia encyclopediaPrefab;

    private UIManager uiManager;
    private bool inputLocked = false;

    // Use this for initialization
    void Start()
    {
        Faction[] levelAvailableSatellites = LevelCycle.Instance.NextLevel().AvailableSatellites;

        if (HasNewEntries(levelAvailableSatellites))
        {
            uiManager = GameObject.Find("EzGuiManager").GetComponent<UIManager>();
            uiManager.LockInput();
            inputLocked = true;

            //give more time
            float time = 2.8f;
            var medalManager = TransformUtility.FindChildWithComponent < MedalManager > (transform.parent.gameObject, "Medals");
            if (medalManager.IsInvestorAwarded() || medalManager.IsScientistAwarded())
            {
                time = 4.5f;
            }
            
            StartCoroutine(ShowEncyclopediaTimed(time));
        }
    }

    void OnDisable()
    {
        if (inputLocked)
        {
            uiManager.UnlockInput();
            inputLocked = false;
        }
    }

    IEnumerator ShowEncyclopediaTimed(float seconds)
    {
        float startTime = Time.realtimeSinceStartup;
        // Real time is used so that the wait runs even when Time.timeScale is zero.
        while (Time.realtimeSinceStartup < startTime + seconds)
        {
            // Yielding before the click check means a click in the frame the coroutine starts is
            // ignored.
            yield return 0;
            if (Input.GetMouseButtonDown(0))
                break;
        }

        if (inputLocked)
        {
            uiManager.UnlockInput();
            inputLocked = false;
        }

        // The satellite list is read again here rather than kept from Start.
        ShowEncyclopedia(LevelCycle.Instance.NextLevel().AvailableSatellites, "new_satellite_discovered");
    }

    private bool HasNewEntries(Faction[] encyclopediaEntries)
    {
        bool newEntry = false;
        foreach (Faction entry in encyclopediaEntries)
        {
            if (Encyclopedia.IsNewEntry(entry.name))
            {
                newEntry = true;
            }
        }

        return newEntry;
    }

    private void ShowEncyclopedia(Faction[] encyclopediaEntries, string titleId)
    {
        Encyclopedia encyclopedia = (Encyclopedia)Instantiate(encyclopediaPrefab);
        encyclopedia.name = "Encyclopedia";

        encyclopedia.Initialize(titleId);

        foreach (Faction entry in encyclopediaEntries)
        {
            if (Encyclopedia.IsNewEntry(entry.name))
                encyclopedia.AddEntry(entry.name);
        }
        encyclopedia.ShowCardScroller();
    }
}
