/*
 * Sends an achievement event from a scene component at start. It also defines the event payloads
 * for unlocking an achievement and for reporting progress on one.
 */
using UnityEngine;
using System.Collections.Generic;

public struct AchievementEvent : EventManager.Event
{
    public string name;

    public AchievementEvent(string name)
    {
        this.name = name;
    }
}

public struct AchievementProgressEvent : EventManager.Event
{
    public string name;
    public int value;


    public AchievementProgressEvent(string name, int value)
    {
        this.name = name;
        this.value = value;
    }
}

public class AchievementLauncher : MonoBehaviour {

    /// <summary>
    /// Static, so it is shared by every launcher and survives scene loads; nothing here clears it,
    /// so each type is sent at most once per run.
    /// </summary>
    private static HashSet<Achievements.AchievementType> launchedAchievements = new HashSet<Achievements.AchievementType>();

    public Achievements.AchievementType type;

    private void Start()
    {
        // None never fires.
        if (type != Achievements.AchievementType.None && !launchedAchievements.Contains(type))
        {
            launchedAchievements.Add(type);
            EventManager.Send<AchievementEvent>(new AchievementEvent(Achievements.GetId(type)));
        }
    }
}
