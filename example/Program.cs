using System;
using System.IO;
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
        string served = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(served);
        try
        {
            using (GameServer server = new GameServer(served)) return Play(args, server, served);
        }
        catch (OperationCanceledException)
        {
            Console.WriteLine("== the game quit");
            return 0;
        }
        finally
        {
            Directory.Delete(served, true);
        }
    }

    /// <summary>Starts the game against the server and plays the story, the arcade or the tutorial.</summary>
    static int Play(string[] args, GameServer server, string served)
    {
        Scenes.StatisticsUrl = server.Url + "statsreceive";
        Scenes.DataUrl = server.Url + "PrefabData.dat";
        Scenes.RegisterAll();
        Engine.Build(() =>
        {
            Prefabs.Create();
            PrefabDataManager writer = Kit.Add<PrefabDataManager>(Kit.Prefab("TuningDataWriter"), "dataVersion", 2,
                "prefabs", new System.Collections.Generic.List<GameObject> { Prefabs.Gun.gameObject });
            Kit.WriteTuningData(writer, Path.Combine(served, "PrefabData"));
        });
        ToMainMenu();
        if (args.Contains("arcade"))
        {
            Press("ArcadeButton");
            RunUntil(() => Application.loadedLevelName == "Arcade", 5);
            PlayArcade();
            Engine.Shutdown();
            return 0;
        }
        if (args.Contains("tutorial"))
        {
            PlayTutorial();
            Engine.Shutdown();
            return 0;
        }
        Say("tuning data version " + VersionManager.GetDataVersion() + ", statistics uploads received " + (Directory.Exists(server.UploadFolder) ? Directory.GetFiles(server.UploadFolder).Length : 0));
        Say("progress: story level " + LevelCycle.Instance.CurrentStoryLevel.name + ", total score " + StatisticsCollector.Instance.GetTotalScore()
            + ", upgrade points " + LevelCycle.Instance.ActiveLevelSession.TotalUpgradePoints);

        Press("Hard");
        Say("difficulty: " + LevelCycle.Instance.Difficulty.ActiveDifficulty);
        Press("LanguageButton");
        Say("language: " + Localizer.Instance.CurrentLanguage);
        Press("LanguageButton");
        Press("StoryButton");
        RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        ChooseAndLaunch("ListButtonChainGun(Clone)", "ListButtonGeneratorSolar(Clone)", "ListButtonResearchStation1(Clone)");
        PlayLevel();

        if (GameObject.Find("ContinueButton"))
        {
            Press("Button");
            RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
            ChooseAndLaunch("ListButtonChainGun(Clone)");
            Say("no defence built in " + Application.loadedLevelName);
            WatchLevel();
            Say("result: " + (LevelCycle.Instance.ActiveLevelSession.Victory ? "won" : "lost") + ", game over shown: " + (bool)GameObject.Find("GameOverBanner(Clone)")
                + ", continue offered: " + (bool)GameObject.Find("ContinueButton"));
        }

        Engine.Shutdown();
        Say("saved: story level " + GameProgress.GetInt("LastStoryLevel") + ", upgrade points " + GameProgress.GetInt(LevelSession.UpgradePointKey));
        return 0;
    }

    /// <summary>Loads the first scene and runs until the main menu is up.</summary>
    public static void ToMainMenu()
    {
        Application.LoadLevel(Scenes.First);
        RunUntil(() => Application.loadedLevelName == "MainMenu", 10);
        Frame();
    }

    /// <summary>In the pre-level: chooses the satellites by their buttons and launches the level.</summary>
    public static void ChooseAndLaunch(params string[] buttons)
    {
        foreach (string button in buttons) Press(button);
        Say("chosen: " + string.Join(", ", LevelCycle.Instance.SelectedSatellites.Select(s => s.name)));
        for (int note = 0; note < 5 && !GameObject.Find("LaunchLevelButton").GetComponent<BoxCollider>().enabled; note++)
        {
            Say("the selection tutorial shows a note: read it and click");
            RunUntil(() => false, 1.2f);
            Click(Vector3.zero);
        }
        Press("LaunchLevelButton");
        RunUntil(() => GameObject.Find("SatelliteScroller(Clone)"), 10);
    }

    /// <summary>Builds the gun, the generator and the research station into slots, then plays until the post-level.</summary>
    public static void PlayLevel()
    {
        LevelSession session = LevelCycle.Instance.ActiveLevelSession;
        Say("money " + session.Money);
        Build("ListButtonChainGun(Clone)", "orbit1/slot0");
        Build("ListButtonGeneratorSolar(Clone)", "orbit1/slot0");
        Say("a second build on the taken slot: money still " + session.Money);
        Build("ListButtonGeneratorSolar(Clone)", "orbit1/slot1");
        Build("ListButtonResearchStation1(Clone)", "orbit2/slot0");
        Say("money " + session.Money);
        WatchLevel();
        for (int card = 0; card < 10 && (GameObject.Find("NewSatelliteInfo") && Kit.Get<bool>(GameObject.Find("NewSatelliteInfo").GetComponent<NewSatelliteInfo>(), "inputLocked") || GameObject.Find("Encyclopedia")); card++)
        {
            RunUntil(() => false, 1);
            if (GameObject.Find("EncyclopediaCard")) Say("new entry card: " + GameObject.Find("EncyclopediaCard/CardBack/CardHeaderText").GetComponent<SpriteText>().Text);
            Click(Vector3.zero);
        }
        Say("result: " + (session.Victory ? "won" : "lost") + ", enemies destroyed " + StatisticsCollector.Instance.GetLevelStatistics().enemiesDestroyed
            + ", score " + StatisticsCollector.Instance.GetLevelStatistics().score + ", upgrade token " + session.UpgradeTokenEarned);
        Say("medals: " + string.Join(", ", Enum.GetValues(typeof(MedalManager.Medals)).Cast<MedalManager.Medals>()
            .Where(m => LevelCycle.Instance.CurrentLevel.HasMedal(LevelCycle.Instance.Difficulty.ActiveDifficulty, m))));
        Say("next level open: " + LevelCycle.Instance.IsNextLevelOpen());
    }

    /// <summary>The tutorial level: reads and clicks away its notes, builds what it asks for, then skips the rest.</summary>
    public static void PlayTutorial()
    {
        LevelCycle.Instance.CurrentLevel = LevelCycle.Instance.StoryLevels[0];
        Application.LoadLevel("Tutorial");
        SpriteText progress = null;
        string step = "";
        Func<bool> stepChanged = () =>
        {
            progress = progress ?? (GameObject.Find("TutorialLauncher/ProgressText") ? GameObject.Find("TutorialLauncher/ProgressText").GetComponent<SpriteText>() : null);
            if (progress == null || progress.Text == step) return false;
            step = progress.Text;
            Say(step + (GameTime.TutorialPaused ? ", game paused for a note" : ""));
            return true;
        };
        foreach (string[] action in new[] { new[] { "", "" }, new[] { "ListButtonGeneratorSolar(Clone)", "orbit1/slot1" }, new[] { "", "" }, new[] { "ListButtonResearchStation1(Clone)", "orbit1/slot0" } })
        {
            RunUntil(stepChanged, 20);
            RunUntil(() => false, 1.2f);
            Click(Vector3.zero);
            if (action[0] != "") Build(action[0], action[1]);
        }
        RunUntil(stepChanged, 20);
        Say("skip the rest of the tutorial");
        Input.mousePosition = new Vector3(512 + 400, 384 + 300, 0);
        Input.PressMouse(0);
        Frame();
        Input.ReleaseMouse(0);
        RunUntil(() => false, 1);
        Say("tutorial over: " + !GameObject.Find("TutorialLauncher") + ", wormhole open " + GameObject.Find("Timeline/Wormhole").GetComponent<Wormhole>().enabled
            + ", research " + LevelCycle.Instance.ActiveLevelSession.ResearchPoints);
    }

    /// <summary>Builds a gun and a generator in the arcade and plays waves until the habitat falls.</summary>
    public static void PlayArcade()
    {
        RunUntil(() => GameObject.Find("SatelliteScroller(Clone)"), 5);
        Say("arcade satellites: " + string.Join(", ", LevelCycle.Instance.CurrentLevel.AvailableSatellites.Select(s => s.name)));
        Build("ListButtonChainGun(Clone)", "orbit1/slot0");
        int wave = 0;
        bool clicked = false;
        RunUntil(() =>
        {
            if (GameTime.TutorialPaused)
            {
                if (!clicked) Say("a tutorial note holds the game: click it away");
                clicked = true;
                Click(Vector3.zero);
            }
            if (LevelCycle.Instance.ActiveLevelSession.ArcadeWaveCount != wave)
            {
                wave = LevelCycle.Instance.ActiveLevelSession.ArcadeWaveCount;
                Say("arcade wave " + wave + ", " + GameObject.Find("ScoreText").GetComponent<SpriteText>().Text + ", money " + LevelCycle.Instance.ActiveLevelSession.Money);
            }
            return Application.loadedLevelName == "PostLevel";
        }, 300);
        Frame();
        Say("arcade over: score " + StatisticsCollector.Instance.GetLevelStatistics().score + ", arcade best " + StatisticsCollector.Instance.GetArcadeScore());
    }

    /// <summary>Runs the level to its end, printing the aliens in play, money, research and wave progress.</summary>
    public static void WatchLevel()
    {
        LevelSession session = LevelCycle.Instance.ActiveLevelSession;
        int aliens = 0;
        RunUntil(() =>
        {
            int now = GameObject.FindGameObjectsWithTag("Alien").Length;
            Habitat habitat = MainGameLogic.FindGameLogic() ? MainGameLogic.FindGameLogic().GetHabitat() : null;
            GameObject glow = GameObject.Find("WaveCounter/Glow");
            if (now != aliens && habitat) Say("aliens in play: " + now + ", habitat " + habitat.Health + ", money " + session.Money + ", research " + session.ResearchPoints
                + ", wave progress " + MainGameLogic.FindGameLogic().CurrentWaveProgress().ToString("0.00") + (glow ? ", meter glow at x " + glow.transform.localPosition.x.ToString("0") : ""));
            aliens = now;
            return Application.loadedLevelName == "PostLevel";
        }, 120);
        Frame();
    }

    /// <summary>Presses a build button, then clicks the slot.</summary>
    public static void Build(string button, string slot)
    {
        Press(button);
        Click(GameObject.Find("Environment/Orbits/" + slot).transform.position);
    }

    static void Say(string line)
    {
        Console.WriteLine("   " + line);
    }

    /// <summary>Runs frames until the condition holds.</summary>
    public static void RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 1f / 30f) Frame();
    }

    /// <summary>Runs one frame and prints the scene when it changes; once the game has quit, the run ends.</summary>
    public static void Frame()
    {
        Engine.Frame();
        if (Engine.QuitRequested) throw new OperationCanceledException("the game quit");
        if (Application.loadedLevelName != scene)
        {
            scene = Application.loadedLevelName;
            Console.WriteLine("== scene " + scene);
        }
    }

    /// <summary>A player's click on a GUI control; false when the control does not take it.</summary>
    public static bool Press(string name)
    {
        Frame();
        GameObject go = GameObject.Find(name);
        AutoSpriteControlBase control = go ? go.GetComponent<AutoSpriteControlBase>() : null;
        bool taken = control && control.Press();
        Say("press " + name + (taken ? "" : " (not taken)"));
        Frame();
        return taken;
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
