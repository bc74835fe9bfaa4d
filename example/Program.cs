using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The example host: registers a builder for each scene the game loads, loads the first scene and
/// runs frames, pressing and clicking where a player would, and prints what happens.
/// </summary>
public static class Program
{
    static string scene = "";

    public static int Main(string[] args)
    {
        UnityEngine.Debug.LogToConsole = args.Contains("--log");
        Scenes.RegisterAll();
        Application.LoadLevel(Scenes.First);
        RunUntil(() => Application.loadedLevelName == "MainMenu", 10);
        Say("progress: current story level " + LevelCycle.Instance.CurrentStoryLevel.name + ", total score " + StatisticsCollector.Instance.GetTotalScore());

        Press("Hard");
        Say("difficulty: " + LevelCycle.Instance.Difficulty.ActiveDifficulty);
        Press("StoryButton");
        RunUntil(() => Application.loadedLevelName == "PreLevel", 5);

        Press("ListButtonChainGun(Clone)");
        Press("ListButtonGeneratorSolar(Clone)");
        Press("ListButtonResearchStation1(Clone)");
        Say("chosen: " + string.Join(", ", LevelCycle.Instance.SelectedSatellites.Select(s => s.name)));
        Press("LaunchLevelButton");
        PlayLevel();

        if (GameObject.Find("Button"))
        {
            Press("Button");
            RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
            Press("ListButtonChainGun(Clone)");
            Press("LaunchLevelButton");
            RunUntil(() => Application.loadedLevelName == LevelCycle.Instance.CurrentLevel.levelFile, 10);
        }

        Engine.Shutdown();
        Say("saved: current story level " + GameProgress.GetInt("LastStoryLevel") + ", upgrade points " + GameProgress.GetInt(LevelSession.UpgradePointKey));
        return 0;
    }

    /// <summary>Builds the gun and the generator into slots, then plays until the post-level.</summary>
    static void PlayLevel()
    {
        RunUntil(() => GameObject.Find("SatelliteScroller(Clone)"), 10);
        LevelSession session = LevelCycle.Instance.ActiveLevelSession;
        Say("money " + session.Money);
        Press("ListButtonChainGun(Clone)");
        Click(GameObject.Find("Environment/Orbits/orbit1/slot0").transform.position);
        Press("ListButtonGeneratorSolar(Clone)");
        Click(GameObject.Find("Environment/Orbits/orbit1/slot0").transform.position);
        Say("a second build on the taken slot: money still " + session.Money);
        Click(GameObject.Find("Environment/Orbits/orbit1/slot1").transform.position);
        Press("ListButtonGeneratorSolar(Clone)");
        Click(GameObject.Find("Environment/Orbits/orbit1/slot1").transform.position);
        Say("money " + session.Money);
        int aliens = 0;
        RunUntil(() =>
        {
            int now = GameObject.FindGameObjectsWithTag("Alien").Length;
            if (now != aliens) Say("aliens in play: " + now + ", money " + session.Money + ", wave progress " + MainGameLogic.FindGameLogic().CurrentWaveProgress().ToString("0.00"));
            aliens = now;
            return Application.loadedLevelName == "PostLevel";
        }, 120);
        Say("result: " + (session.Victory ? "won" : "lost") + ", enemies destroyed " + StatisticsCollector.Instance.GetLevelStatistics().enemiesDestroyed
            + ", score " + StatisticsCollector.Instance.GetLevelStatistics().score);
        MedalManager medals = GameObject.Find("Medals").GetComponent<MedalManager>();
        Say("medals: " + string.Join(", ", Enum.GetValues(typeof(MedalManager.Medals)).Cast<MedalManager.Medals>()
            .Where(m => LevelCycle.Instance.CurrentLevel.HasMedal(LevelCycle.Instance.Difficulty.ActiveDifficulty, m))));
        Say("next level open: " + LevelCycle.Instance.IsNextLevelOpen());
    }

    static void Say(string line)
    {
        Console.WriteLine("   " + line);
    }

    /// <summary>Runs frames until the condition holds, printing each scene change.</summary>
    public static void RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 1f / 30f) Frame();
    }

    /// <summary>Runs one frame and prints the scene when it changes.</summary>
    public static void Frame()
    {
        Engine.Frame();
        if (Application.loadedLevelName != scene)
        {
            scene = Application.loadedLevelName;
            Console.WriteLine("== scene " + scene);
        }
    }

    /// <summary>A player's click on a GUI control.</summary>
    public static void Press(string name)
    {
        Frame();
        GameObject go = GameObject.Find(name);
        AutoSpriteControlBase control = go ? go.GetComponent<AutoSpriteControlBase>() : null;
        bool taken = control && control.Press();
        Say("press " + name + (taken ? "" : " (not taken)"));
        Frame();
    }

    /// <summary>A player's click on a point of the level.</summary>
    public static void Click(Vector3 world)
    {
        Input.mousePosition = MainGameLogic.FindMainCamera().WorldToScreenPoint(world);
        Input.PressMouse(0);
        Frame();
        Input.ReleaseMouse(0);
        Frame();
    }
}
