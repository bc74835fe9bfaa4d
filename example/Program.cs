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
    static int logRead;

    public static int Main(string[] args)
    {
        UnityEngine.Debug.LogToConsole = args.Contains("--log");
        // The game keeps its files in the local application data folder, which .NET names only once it exists.
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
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

    /// <summary>Starts the game against the server and plays the story, the arcade, the tutorial or the challenges.</summary>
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
        Say("tuning data version " + VersionManager.GetDataVersion() + ", statistics uploads received " + (Directory.Exists(server.UploadFolder) ? Directory.GetFiles(server.UploadFolder).Length : 0));
        Say("progress: current level " + LevelCycle.Instance.CurrentLevel.name + ", total score " + StatisticsCollector.Instance.GetTotalScore()
            + ", upgrade points " + LevelCycle.Instance.ActiveLevelSession.TotalUpgradePoints);
        if (args.Contains("arcade"))
        {
            if (Press("ArcadeButton")) PlayArcade();
            else Say("the arcade opens once Level01 is passed: play the story first");
        }
        else if (args.Contains("tutorial")) PlayTutorial();
        else if (args.Contains("challenges")) PlayChallenges();
        else PlayStory();
        Engine.Shutdown();
        Say("saved: story level " + GameProgress.GetInt("LastStoryLevel") + ", upgrade points " + GameProgress.GetInt(LevelSession.UpgradePointKey));
        return 0;
    }

    /// <summary>
    /// The story: the first level won (its tutorial skipped), the second lost without defence, then
    /// retried and won, its closing movie, the in-game guide in the level it leads to, and back in
    /// the main menu the credits, the encyclopedia and the arcade.
    /// </summary>
    static void PlayStory()
    {
        Press("Hard");
        Say("difficulty: " + LevelCycle.Instance.Difficulty.ActiveDifficulty);
        Press("LanguageButton");
        Say("language: " + Localizer.Instance.CurrentLanguage);
        Press("LanguageButton");
        Press("StoryButton");
        RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        ChooseAndLaunch("ListButtonChainGun(Clone)", "ListButtonGeneratorSolar(Clone)", "ListButtonResearchStation1(Clone)");
        PlayLevel("ListButtonChainGun(Clone)", "orbit1/slot0", "ListButtonGeneratorSolar(Clone)", "orbit1/slot0", "ListButtonGeneratorSolar(Clone)", "orbit1/slot1",
            "ListButtonResearchStation1(Clone)", "orbit2/slot0");
        if (!Press("Button")) return;
        RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        ChooseAndLaunch("ListButtonChainGun(Clone)");
        Say("no defence built in " + Application.loadedLevelName);
        WatchLevel();
        ReadNewCards();
        Say("result: " + (LevelCycle.Instance.ActiveLevelSession.Victory ? "won" : "lost") + ", game over shown: " + (bool)GameObject.Find("GameOverBanner(Clone)")
            + ", continue offered: " + (bool)GameObject.Find("ContinueButton"));
        Press("RetryButton");
        RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        ChooseAndLaunch("ListButtonChainGun(Clone)", "ListButtonCannon(Clone)", "ListButtonRepairStation(Clone)");
        PlayLevel("ListButtonChainGun(Clone)", "orbit1/slot0", "ListButtonCannon(Clone)", "orbit1/slot1", "ListButtonRepairStation(Clone)", "orbit2/slot0");
        if (Press("Button"))
        {
            RunUntil(() => Application.loadedLevelName == "PreLevel", 10);
            ChooseAndLaunch("ListButtonChainGun(Clone)");
            for (int visit = 1; visit <= 2; visit++)
            {
                Press("HowToPlayButton");
                Say("how to play, visit " + visit + ": page " + GameObject.Find("HowToPlayPanels").GetComponent<UIPanelManager>().CurrentPanel.index
                    + ", controls shown " + GameObject.Find("BackButton").GetComponent<HowToPlayControls>().controlsShown);
                Press("BackButton");
            }
            Press("ExitButton");
            RunUntil(() => Application.loadedLevelName == "MainMenu", 5);
        }
        Frame();
        Say("main menu: total score shown " + GameObject.Find("PersistentScores/TotalScore").GetComponent<SpriteText>().Text);
        VisitMenus();
        if (Press("ArcadeButton")) PlayArcade();
    }

    /// <summary>In the main menu: the credits, twice, and the encyclopedia with an alien's card, closed while it is open.</summary>
    static void VisitMenus()
    {
        for (int visit = 1; visit <= 2 && Press("CreditsButton"); visit++)
        {
            RunUntil(() => false, 2);
            Say("credits, visit " + visit + ": rolled to y " + GameObject.Find("CreditsPanel/CreditsRoll(Clone)").transform.localPosition.y.ToString("0"));
            Press("BackButton");
            Say("back in the menu: " + (bool)GameObject.Find("MainPanel"));
            SayAchievements();
        }
        Press("EncyclopediaButton");
        Frame();
        UIScrollList cards = GameObject.Find("EncyclopediaScroller/CardList").GetComponent<UIScrollList>();
        cards.Select(Enumerable.Range(0, cards.Count).First(i => (string)cards.GetItem(i).Data == "GorgSaucer"));
        RunUntil(() => false, 1);
        Transform stats = GameObject.Find("EncyclopediaCard/CardBack/FactionStats").transform;
        Say("encyclopedia card " + GameObject.Find("EncyclopediaCard/CardBack/CardHeaderText").GetComponent<SpriteText>().Text + ": rows shown "
            + string.Join(", ", stats.Cast<Transform>().Where(t => t.gameObject.active).Select(t => t.name)));
        Press("CloseButton");
        Frame();
        Say("encyclopedia closed, its card screen left behind: " + (bool)GameObject.Find("EncyclopediaScreen(Clone)"));
    }

    /// <summary>Plays each challenge of the first chapter's list in turn, and the one the last leads on to.</summary>
    static void PlayChallenges()
    {
        UIScrollList list = GameObject.Find("Group1/ChallengeList").GetComponent<UIScrollList>();
        Say("chapter 1 challenges: " + string.Join(", ", Enumerable.Range(0, list.Count).Select(i => list.GetItem(i).gameObject.name)));
        if (!LevelCycle.Instance.FindLevelByName("Challenge01").IsOpen())
        {
            Say("challenges open once their chapter's story level is won with its money medal: play the story first");
            return;
        }
        ((UIButton)list.GetItem(0)).Press();
        string[][] builds =
        {
            new[] { "ListButtonGeneratorSolar(Clone)", "orbit1/slot0", "ListButtonChainGun(Clone)", "orbit1/slot1", "ListButtonElectroBomb(Clone)", "" },
            new[] { "ListButtonResearchStation1(Clone)", "orbit1/slot0", "ListButtonChainGun(Clone)", "orbit1/slot1", "ListButtonWebber(Clone)", "orbit2/slot0" },
            new[] { "ListButtonChainGun(Clone)", "orbit1/slot0", "ListButtonGeneratorSolar(Clone)", "orbit1/slot1", "ListButtonResearchStation1(Clone)", "orbit2/slot0" },
        };
        // After each, the post-level's continue leads to the next challenge; it is not offered while that one is locked.
        for (int i = 0; i < builds.Length && (i == 0 || Press("Button")); i++)
        {
            RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
            ChooseAndLaunch(builds[i].Where((button, k) => k % 2 == 0).ToArray());
            PlayLevel(builds[i]);
        }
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
        Say("pre-level of " + LevelCycle.Instance.CurrentLevel.name + " offers: " + string.Join(", ", GameObject.Find("SatelliteList").transform.Cast<Transform>().Select(t => t.name)));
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

    /// <summary>
    /// Skips the level's tutorial, if it has one; then builds each button's satellite into its slot
    /// (a bomb, with no slot, is dropped once an alien nears the habitat) and plays until the
    /// post-level, reading the new-entry cards there.
    /// </summary>
    public static void PlayLevel(params string[] builds)
    {
        LevelSession session = LevelCycle.Instance.ActiveLevelSession;
        if (GameObject.Find("TutorialLauncher"))
        {
            RunUntil(() => GameTime.TutorialPaused, 3);
            ReadNote();
            Input.mousePosition = new Vector3(512 + 400, 384 + 300, 0);
            Click();
            Say("the level's tutorial is skipped");
        }
        IngameLevel level = MainGameLogic.FindGameLogic().GetIngameLevel();
        UIScrollList enemies = GameObject.Find("SurveillanceScroller").GetComponent<UIScrollList>();
        Say("money " + session.Money + ", alien speed x" + level.AlienSpeedFactor + ", damage x" + level.AlienDamageFactor + ", bounty x" + level.AlienBountyFactor
            + ", surveillance list: " + string.Join(", ", Enumerable.Range(0, enemies.Count).Select(i => enemies.GetItem(i).gameObject.name)));
        for (int i = 0; i < builds.Length; i += 2)
        {
            if (builds[i + 1] == "")
            {
                RunUntil(() => GameObject.FindGameObjectsWithTag("Alien").Any(a => a.transform.position.magnitude < 4), 60);
                int near = GameObject.FindGameObjectsWithTag("Alien").Length;
                Press(builds[i]);
                RunUntil(() => false, 2);
                Say("bomb dropped: aliens in play " + near + " before, " + GameObject.FindGameObjectsWithTag("Alien").Length + " after");
            }
            else Build(builds[i], builds[i + 1]);
            Say("money " + session.Money);
        }
        WatchLevel();
        ReadNewCards();
        Say("result: " + (session.Victory ? "won" : "lost") + ", money " + session.Money + ", research " + session.ResearchPoints + ", enemies destroyed " + StatisticsCollector.Instance.GetLevelStatistics().enemiesDestroyed
            + ", score " + StatisticsCollector.Instance.GetLevelStatistics().score + ", upgrade token " + session.UpgradeTokenEarned);
        Say("medals shown: " + string.Join(", ", GameObject.Find("Results/Medals").GetComponentsInChildren<PackedSprite>().Where(m => !m.IsHidden()).Select(m => m.name)));
        Say("next level open: " + LevelCycle.Instance.IsNextLevelOpen());
    }

    /// <summary>On the post-level: reads the new-entry cards it shows, clicking each away.</summary>
    public static void ReadNewCards()
    {
        for (int card = 0; card < 10 && (GameObject.Find("NewSatelliteInfo") && Kit.Get<bool>(GameObject.Find("NewSatelliteInfo").GetComponent<NewSatelliteInfo>(), "inputLocked") || GameObject.Find("Encyclopedia")); card++)
        {
            RunUntil(() => false, 1);
            if (GameObject.Find("EncyclopediaCard")) Say("new entry card: " + GameObject.Find("EncyclopediaCard/CardBack/CardHeaderText").GetComponent<SpriteText>().Text);
            Click(Vector3.zero);
        }
    }

    /// <summary>
    /// The tutorial as a new player meets it: Story, the selection tutorial in the pre-level, then the
    /// first level's twelve steps, each read and done as it asks, the level to its end, and on to the
    /// next level's pre-level.
    /// </summary>
    public static void PlayTutorial()
    {
        Press("StoryButton");
        RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        ChooseAndLaunch("ListButtonChainGun(Clone)", "ListButtonGeneratorSolar(Clone)", "ListButtonResearchStation1(Clone)");
        if (!GameObject.Find("TutorialLauncher"))
        {
            Say("the tutorial is in the first level until that level is passed: start with a new HOME");
            return;
        }
        SpriteText progress = GameObject.Find("TutorialLauncher/ProgressText").GetComponent<SpriteText>();
        Satellite gun = null;
        string step = "";
        RunUntil(() =>
        {
            if (!progress || progress.Text == step || progress.IsHidden()) return !progress;
            step = progress.Text;
            Say(step + (GameTime.TutorialPaused ? ", game paused for a note" : ""));
            ReadNote();
            switch (step.Substring(step.LastIndexOf(' ') + 1))
            {
                case "2/12": Build("ListButtonGeneratorSolar(Clone)", "orbit1/slot1"); break;
                case "4/12": Build("ListButtonResearchStation1(Clone)", "orbit1/slot0"); break;
                case "6/12":
                    Build("ListButtonChainGun(Clone)", "orbit2/slot0");
                    gun = GameObject.Find("Environment/Orbits/orbit2/slot0").GetComponent<SatelliteSlot>().GetSatellite().GetComponent<Satellite>();
                    break;
                case "7/12":
                    DragOrbit(7, -90, -60);
                    Say("the gun's orbit turned: gun at " + gun.transform.position);
                    break;
                case "9/12":
                    Say("the gun is damaged: health " + gun.Health);
                    Click(gun.transform.position);
                    break;
                case "10/12":
                    Press("RepairButton");
                    Say("repaired: health " + gun.Health + ", money " + LevelCycle.Instance.ActiveLevelSession.Money);
                    break;
            }
            return false;
        }, 300);
        Say("tutorial over: " + !GameObject.Find("TutorialLauncher") + ", enemies destroyed " + StatisticsCollector.Instance.GetLevelStatistics().enemiesDestroyed);
        PlayLevel();
        if (Press("Button")) RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
    }

    /// <summary>Builds a gun and a generator in the arcade and plays waves until the habitat falls.</summary>
    public static void PlayArcade()
    {
        RunUntil(() => GameObject.Find("SatelliteScroller(Clone)"), 5);
        Say("arcade satellites: " + string.Join(", ", LevelCycle.Instance.CurrentLevel.AvailableSatellites.Select(s => s.name))
            + ", build bay: " + string.Join(", ", GameObject.Find("SatelliteScroller(Clone)").transform.Cast<Transform>().Select(t => t.name)));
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

    /// <summary>
    /// Runs the level to its end, printing the aliens in play, money, research, wave progress, the
    /// hazards and the weakest satellite as the number of aliens changes, and the achievements.
    /// </summary>
    public static void WatchLevel()
    {
        LevelSession session = LevelCycle.Instance.ActiveLevelSession;
        int aliens = 0;
        RunUntil(() =>
        {
            SayAchievements();
            int now = GameObject.FindGameObjectsWithTag("Alien").Length;
            Habitat habitat = MainGameLogic.FindGameLogic() ? MainGameLogic.FindGameLogic().GetHabitat() : null;
            GameObject glow = GameObject.Find("WaveCounter/Glow"), sky = GameObject.Find("SkyboxCamera");
            if (now != aliens && habitat) Say("aliens in play: " + now + ", habitat " + habitat.Health + ", money " + session.Money + ", research " + session.ResearchPoints
                + ", wave progress " + MainGameLogic.FindGameLogic().CurrentWaveProgress().ToString("0.00") + (glow ? ", meter glow at x " + glow.transform.localPosition.x.ToString("0") : "")
                + ", asteroids " + GameObject.FindGameObjectsWithTag("Asteroid").Length + (GameObject.Find("SunLancer(Clone)") ? ", sun lance burning" : "")
                + ", weakest satellite " + GameObject.FindGameObjectsWithTag("Satellite").Select(g => g.GetComponent<Satellite>()).Where(x => x).Select(x => x.Health).DefaultIfEmpty(0).Min().ToString("0")
                + ", music " + Kit.Get<AudioSource>(BackgroundMusic.Instance, "currentMusic").name
                + (sky ? ", skybox yaw " + (Math.Atan2(sky.transform.forward.x, sky.transform.forward.z) * Mathf.Rad2Deg).ToString("0.0") : ""));
            aliens = now;
            return Application.loadedLevelName == "PostLevel";
        }, 180);
        Frame();
        Say("fanfare playing: " + (Kit.Get<AudioSource>(AudioManager.Instance, session.Victory ? "victoryFanfare" : "defeatFanfare").isPlaying ? (session.Victory ? "victory" : "defeat") : "none"));
    }

    /// <summary>Prints the achievements the game has logged since the last look.</summary>
    static void SayAchievements()
    {
        for (; logRead < UnityEngine.Debug.Messages.Count; logRead++)
            if (UnityEngine.Debug.Messages[logRead].StartsWith("[log] Achievement")) Say(UnityEngine.Debug.Messages[logRead].Substring(6));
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
        Click();
    }

    /// <summary>A click where the mouse is.</summary>
    static void Click()
    {
        Input.PressMouse(0);
        Frame();
        Input.ReleaseMouse(0);
        Frame();
    }

    /// <summary>Reads a tutorial note once it has slid in, and closes it with Escape.</summary>
    static void ReadNote()
    {
        RunUntil(() => false, 1.2f);
        Input.PressKey(KeyCode.Escape);
        Frame();
        Input.ReleaseKey(KeyCode.Escape);
        Frame();
    }

    /// <summary>Drags along the orbit of the radius from one angle to another, which turns a manual orbit.</summary>
    public static void DragOrbit(float radius, float from, float to)
    {
        Camera camera = MainGameLogic.FindMainCamera();
        Input.mousePosition = camera.WorldToScreenPoint(radius * new Vector3(Mathf.Cos(from * Mathf.Deg2Rad), 0, Mathf.Sin(from * Mathf.Deg2Rad)));
        Input.PressMouse(0);
        Frame();
        for (int i = 1; i <= 6; i++)
        {
            float angle = (from + (to - from) * i / 6) * Mathf.Deg2Rad;
            Input.mousePosition = camera.WorldToScreenPoint(radius * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)));
            Frame();
        }
        Input.ReleaseMouse(0);
        Frame();
    }
}
