/*
 * Builds every scene of the game in code and registers each builder with Engine under a scene
 * name. Each builder creates the scene's objects, adds components, and wires them to one another
 * through the Kit helpers, which take the field values as alternating names and values. BuildFirst
 * builds the objects marked DontDestroyOnLoad, the LevelCycle tree and the splash loader. The
 * menu, pre-level, level and post-level builders read LevelCycle.Instance rather than building a
 * cycle of their own. Helpers that build templates return them for other components to
 * instantiate, and BuildArcade reuses BuildLevel before adding its own second path and logic.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using static Kit;

/// <summary>
/// The scene builders: each creates only the objects the scripts look up in that scene, with the
/// components and field values a scene would give them. No scene files, no art.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// BuildFirst is registered under this name. The Splash object that BuildFirst creates at its
    /// end uses a separate literal with the same text.
    /// </summary>
    public const string First = "Splash";

    /// <summary>Where the statistics are posted: the GameServer stand-in on this machine.</summary>
    public static string StatisticsUrl = "http://127.0.0.1:8765/statsreceive";

    /// <summary>Where the tuning data is downloaded from: the GameServer stand-in on this machine.</summary>
    public static string DataUrl = "http://127.0.0.1:8765/PrefabData.dat";

    /// <summary>
    /// Maps scene names to builders. The five level names share BuildLevel, which tells them apart
    /// by Application.loadedLevelName. PreLevel and PostLevel match the names that BuildLevelCycle
    /// hands to LevelCycle, and each levelFile given in Level matches one of these names.
    /// </summary>
    public static void RegisterAll()
    {
        Engine.RegisterScene(First, BuildFirst);
        Engine.RegisterScene("Intro", () => Obj("IntroLoader").AddComponent<IntroLoader>());
        // The intro cutscene forces the movie "Intro" and then the MainMenu scene. CutscenePlayer
        // below reuses the same builder with both forced names empty.
        Engine.RegisterScene("CutSceneIntro", () => BuildCutscene("Intro", "MainMenu"));
        Engine.RegisterScene("CutscenePlayer", () => BuildCutscene("", ""));
        Engine.RegisterScene("MainMenu", BuildMainMenu);
        Engine.RegisterScene("PreLevel", BuildPreLevel);
        Engine.RegisterScene("PostLevel", BuildPostLevel);
        // Every name in this array gets the same builder, so the waves and extras for a level are
        // chosen inside BuildLevel by a switch on the loaded scene's name.
        foreach (string level in new[] { "Level1", "Level2", "Challenge1", "Challenge2", "Challenge3" })
            Engine.RegisterScene(level, BuildLevel);
        // Arcade gets its own builder, which calls BuildLevel first. BuildLevel returns early for
        // this name, before any wormhole is built.
        Engine.RegisterScene("Arcade", BuildArcade);
    }

    /// <summary>
    /// Creates the two scene cameras. The main camera sits at (0, 25, -12) and looks down at the
    /// origin, and the GUI camera sits at z = -1000 with the gui flag set. Both are renamed after
    /// creation because BuildLevel later looks up MainCamera by that name.
    /// </summary>
    static void Cameras()
    {
        Camera(null, new Vector3(0, 25, -12), Vector3.zero, false).name = "MainCamera";
        Camera(null, new Vector3(0, 0, -1000), Vector3.zero, true).name = "GuiCamera";
    }

    /// <summary>
    /// Passes through to Kit.Camera, replacing a null name with "Camera". That is why Cameras
    /// passes null and renames the result afterwards.
    /// </summary>
    static Camera Camera(string name, Vector3 position, Vector3 lookAt, bool gui)
    {
        return Kit.Camera(name ?? "Camera", position, lookAt, gui);
    }

    /// <summary>The first scene: the objects that live across scenes, the level tree, and the splash screen.</summary>
    public static void BuildFirst()
    {
        // Must run first, because later steps and BuildLevelCycle read Prefabs.Generator and the
        // other satellite prefabs.
        Prefabs.Create();

        Obj("ComputerInfo").AddComponent<ComputerInfo>();
        GameObject settings = Obj("VisualSettings");
        settings.AddComponent<VisualSettings>();
        settings.AddComponent<DontDestroyOnLoad>();
        Obj("Localizer").AddComponent<Localizer>();
        Obj("Steam").AddComponent<Steam>();
        Sounds(Obj("AudioManager").AddComponent<AudioManager>());
        GameObject effects = Obj("AudioEffects");
        Sounds(effects.AddComponent<AudioEffects>());
        effects.AddComponent<DontDestroyOnLoad>();
        GameObject time = Obj("GameTime");
        time.AddComponent<GameTime>();
        time.AddComponent<DontDestroyOnLoad>();
        GameObject music = Obj("BackgroundMusic");
        BackgroundMusic backgroundMusic = music.AddComponent<BackgroundMusic>();
        // One looping AudioSource per track, each on its own prefab object with a 60-second clip
        // of the track's name. The track string doubles as the BackgroundMusic field name handed
        // to Set, so every entry must match a field of that name.
        foreach (string track in new[] { "menuTheme", "ingameBasic", "ingameBoss", "ingameLosing", "ingameNewWave", "ingameWinning" })
        {
            GameObject source = Prefab(track);
            AudioSource audio = source.AddComponent<AudioSource>();
            audio.clip = new AudioClip { name = track, length = 60 };
            audio.loop = true;
            Set(backgroundMusic, track, audio);
        }
        music.AddComponent<DontDestroyOnLoad>();
        // The collector receives StatisticsUrl, read when this builder runs, so a change to that
        // field has to come before BuildFirst.
        Add<StatisticsCollector>(Obj("StatisticsCollector"), "statisticsUrl", StatisticsUrl);
        // The Prefabs entries are Satellite components, so Select maps each one to its gameObject
        // to fill the List<GameObject> field. Five satellite types are listed.
        Add<PrefabDataManager>(Obj("PrefabDataManager"), "dataUrl", DataUrl, "prefabs", new System.Collections.Generic.List<GameObject>(
            new[] { Prefabs.Generator, Prefabs.Research, Prefabs.Gun, Prefabs.Cannon, Prefabs.SpaceRay }.Select(p => p.gameObject)));
        GameObject achievements = Obj("Achievements");
        achievements.AddComponent<Achievements>();
        achievements.AddComponent<DontDestroyOnLoad>();
        GameObject guiManager = Obj("EzGuiManager");
        guiManager.AddComponent<UIManager>();
        guiManager.AddComponent<DontDestroyOnLoad>();

        GameObject waiting = Obj("WaitingScreen");
        // The WaitingScreen gets two sprite children, the bar and its glowing end, built on the
        // same object.
        Add<WaitingScreen>(waiting, "progressBarSprite", Sprite(waiting, "ProgressBar"), "progressEndGlowSprite", Sprite(waiting, "ProgressEndGlow"));
        Obj("Loader").AddComponent<Loader>();

        // GUIText is added before FpsCounter so that it already exists when the counter is
        // attached.
        GameObject fps = Obj("FpsCounter");
        fps.AddComponent<GUIText>();
        fps.AddComponent<FpsCounter>();
        fps.AddComponent<DontDestroyOnLoad>();
        GameObject scores = Obj("PersistentScores");
        Add<PersistentScoreTexts>(scores, "totalScoreText", Text(scores, "TotalScore"));
        scores.AddComponent<DontDestroyOnLoad>();

        // Builds the level tree before the splash loader that leads into the Intro scene. The
        // loader's timeout is 1 second.
        BuildLevelCycle();
        Add<KeypressLevelLoader>(Obj("Splash"), "levelNameToLoad", "Intro", "timeOutForLoad", 1f);
    }

    /// <summary>
    /// Two chapters with a story level and challenges each, and the arcade level. The last story
    /// level ends with a movie and leads back to the first.
    /// </summary>
    static void BuildLevelCycle()
    {
        // The pre- and post-level scene names given to LevelCycle must equal the names registered
        // in RegisterAll.
        GameObject cycle = Obj("LevelCycle");
        Add<LevelCycle>(cycle, "preLevelName", "PreLevel", "postLevelName", "PostLevel");
        // Shared satellite set (generator, research, gun). The same array is passed to Level01,
        // Arcade and Challenge03.
        Satellite[] basic = { Prefabs.Generator, Prefabs.Research, Prefabs.Gun };

        GameObject group1 = Obj("Group1", cycle);
        group1.AddComponent<LevelGroup>();
        // Each Level call is passed an object name, the scene file to load, the cutscenes played
        // before and after, and the satellites on offer. Group1 holds the first story level, two
        // challenges under a single Challenges object, and the arcade.
        Level(Obj("Story", group1), "Level01", "Level1", "", "", basic);
        GameObject challenges = Obj("Challenges", group1);
        Level(challenges, "Challenge01", "Challenge1", "", "", Prefabs.Generator, Prefabs.Gun, Prefabs.BeamLink, Prefabs.Shield, Prefabs.Bomb);
        Level(challenges, "Challenge02", "Challenge2", "", "", Prefabs.Research, Prefabs.Gun, Prefabs.Sweeper, Prefabs.Webber, Prefabs.Radar);
        Level(Obj("ArcadeLevel", group1), "Arcade", "Arcade", "", "", basic);

        GameObject group2 = Obj("Group2", cycle);
        group2.AddComponent<LevelGroup>();
        // The only level with cutscenes. Arc2 plays before it, and Intro plays afterwards.
        Level(Obj("Story", group2), "Level02", "Level2", "Arc2", "Intro", Prefabs.Generator, Prefabs.Gun, Prefabs.Cannon, Prefabs.SpaceRay, Prefabs.Repair);
        Level(Obj("Challenges", group2), "Challenge03", "Challenge3", "", "", basic);
    }

    /// <summary>
    /// Every level gets the same economy: 300 money, 3 build bay slots, a research target of 5 and
    /// a medal money target of 100. Only the level whose file is Level1 lists three encyclopedia
    /// entries to open silently; every other level gets an empty array. The satellites params array
    /// is stored as AvailableSatellites.
    /// </summary>
    static void Level(GameObject parent, string name, string file, string cutsceneIn, string cutsceneOut, params Satellite[] satellites)
    {
        Add<LevelParameters>(Obj(name, parent), "levelFile", file, "availableMoney", 300, "AvailableBuildBaySlots", 3, "AvailableSatellites", satellites,
            "levelListItem", Prefabs.ListItem, "lockedLevelListItem", Prefabs.LockedListItem,
            "researchPointTarget", 5, "medalMoneyTarget", 100, "cutsceneIn", cutsceneIn, "cutsceneOut", cutsceneOut,
            "encyclopediaEntriesSilentOpen", file == "Level1" ? new[] { "GorgDrone", "GorgSaucer", "SundroidKamikazoid" } : new string[0]);
    }

    /// <summary>A cutscene: the movie player with its subtitles; forced names for the intro.</summary>
    static void BuildCutscene(string video, string next)
    {
        // The subtitler is created before the player because MoviePlayer takes it as a field. The
        // player object gets its GUITexture and AudioSource before MoviePlayer is added.
        Cameras();
        GameObject subtitles = Obj("Subtitles");
        subtitles.AddComponent<SpriteText>();
        Text(subtitles, "SubtitlesTextShadow");
        MovieSubtitler subtitler = subtitles.AddComponent<MovieSubtitler>();
        GameObject player = Obj("MoviePlayer");
        player.AddComponent<GUITexture>();
        player.AddComponent<AudioSource>();
        Add<MoviePlayer>(player, "subtitler", subtitler, "forcedVideoName", video, "forcedNextLevelName", next);
        Obj("CutsceneSelector").AddComponent<CutsceneSelector>();
    }

    public static void BuildMainMenu()
    {
        Cameras();
        GameObject menu = Obj("Menu");
        GameObject buttons = Obj("MenuButtons", menu);
        // The button is built from the text 1StoryButton and then renamed StoryButton. It calls
        // GoToCurrentLevel on the level cycle, the same method as RetryButton on the post-level
        // screen.
        Button(buttons, "1StoryButton", LevelCycle.Instance, "GoToCurrentLevel").name = "StoryButton";
        // The arcade button carries a MenuItemUnlock tied to Level01, with green as its open
        // colour.
        Add<MenuItemUnlock>(Button(buttons, "ArcadeButton", LevelCycle.Instance, "StartArcade").gameObject, "unlockingLevel", "Level01", "openColor", Color.green);
        // The button is created with no target because its target is a component added to the
        // button's own object afterwards. The same two-step pattern is used for the difficulty,
        // toggle and close buttons.
        UIButton encyclopedia = Button(buttons, "EncyclopediaButton", null, "OpenEncyclopedia");
        encyclopedia.scriptWithMethodToInvoke = Add<EncyclopediaMenuButton>(encyclopedia.gameObject, "encyclopediaScrollerPrefab", EncyclopediaScrollerPrefab());
        GameObject panels = Obj("MenuPanels", menu);
        Obj("MainPanel", panels).AddComponent<UIPanel>();
        UIPanelManager panelManager = panels.AddComponent<UIPanelManager>();
        GameObject creditsPanel = Obj("CreditsPanel", panels);
        // The credits panel gets index 1. That is the index CreditsButton switches to, while its
        // BackButton switches to 0.
        Add<UIPanel>(creditsPanel, "index", 1);
        Add<Instancer>(creditsPanel, "prefab", CreditsPrefab());
        PanelButton(creditsPanel, "BackButton", panelManager, 0);
        // Deactivated after its Instancer and back button exist, so the credits panel starts
        // hidden together with those children.
        creditsPanel.SetActiveRecursively(false);
        PanelButton(buttons, "CreditsButton", panelManager, 1);
        // The menu buttons get a line offset of 60 units downwards and a font size of 48.
        Add<TextButtonList>(buttons, "lineOffset", new Vector3(0, -60, 0), "setFontSize", true, "fontSize", 48f);

        GameObject difficulty = Obj("Difficulty", menu);
        GameObject indicator = Obj("DifficultyIndicator", menu);
        // One button per difficulty, named by the enum's ToString (Easy, Moderate, Hard, Brutal).
        // Each is tied to the shared indicator object and its own level.
        foreach (DifficultyManager.DifficultyLevel level in new[] { DifficultyManager.DifficultyLevel.Easy, DifficultyManager.DifficultyLevel.Moderate, DifficultyManager.DifficultyLevel.Hard, DifficultyManager.DifficultyLevel.Brutal })
        {
            UIButton button = Button(difficulty, level.ToString(), null, "SelectDifficulty");
            button.scriptWithMethodToInvoke = Add<DifficultySelectorButton>(button.gameObject, "difficultyIndicator", indicator, "difficulty", level);
        }

        // The challenge scroller gets the challenge panel prefab, and the options are built under
        // the same Menu root.
        Add<ChallengeScrollerCreator>(Obj("Challenges", menu), "challengePanelPrefab", Prefabs.ChallengePanel);
        BuildOptions(Obj("Options", menu));
    }

    /// <summary>
    /// The encyclopedia: a scroll list of the unlocked cards with its page dots, the card screen it
    /// opens beside the list, and the close button, all under the root that closing removes.
    /// </summary>
    static GameObject EncyclopediaScrollerPrefab()
    {
        // One card-back template fills both the desktop and mobile card-back fields of the
        // scroller.
        GameObject cardBack = Prefab("EncyclopediaCardBack");
        cardBack.AddComponent<BoxCollider>();
        GameObject graphics = Obj("CardGraphics", cardBack);
        Text(graphics, "CardName");
        Sprite(graphics, "EncyclopediaSelectorFrames");
        cardBack.AddComponent<UIButton>();

        GameObject scroller = Prefab("EncyclopediaScrollerPrefab");
        GameObject cardList = Obj("CardList", scroller);
        UIScrollList list = cardList.AddComponent<UIScrollList>();
        // The scroller opens cards with a card screen that does not advance on mouse click. The
        // post-level screen builds the clicking variant.
        EncyclopediaScroller controls = Add<EncyclopediaScroller>(cardList, "cardOpenedScreenPrefab", EncyclopediaPrefab(false),
            "encyclopediaCardBack", cardBack, "encyclopediaCardBackMobile", cardBack, "gorgColor", Color.green);
        // The scroll list calls OpenCard on the EncyclopediaScroller when an item is chosen.
        list.scriptWithMethodToInvoke = controls;
        list.methodToInvoke = "OpenCard";
        // The page-dot template holds a Full and an Empty sprite. ScrollPositionIndicator spaces
        // the dots 20 units apart along x.
        GameObject dots = Prefab("PageDot");
        Sprite(dots, "Full");
        Sprite(dots, "Empty");
        Add<ScrollPositionIndicator>(Obj("PageDots", scroller), "scrollList", list, "indicatorPrefab", dots, "indicatorOffset", new Vector3(20, 0, 0));
        UIButton close = Button(scroller, "CloseButton", null, "Close");
        close.scriptWithMethodToInvoke = close.gameObject.AddComponent<CloseEncyclopediaButton>();
        return scroller;
    }

    /// <summary>The card screen: the card with its image, texts and stat stars.</summary>
    public static Encyclopedia EncyclopediaPrefab(bool advanceOnClick)
    {
        // The card has an image side with a texture loader and two texts, and a back side with two
        // texts and the faction star stats.
        GameObject card = Prefab("EncyclopediaEntry");
        GameObject image = Obj("EncyclopediaCardImage", card);
        image.AddComponent<GUITexture>();
        image.AddComponent<TextureLoader>();
        Text(image, "ImageHeaderText");
        Text(image, "ImageNameText");
        GameObject back = Obj("CardBack", card);
        Text(back, "CardDescriptionText");
        Text(back, "CardHeaderText");
        FactionStats(back);

        GameObject screen = Prefab("EncyclopediaScreen");
        // The screen object carries Encyclopedia, which points at the card, a header text and a
        // keypress text node. The advanceOnClick argument is stored as advanceCardOnMouseClick.
        return Add<Encyclopedia>(screen, "encyclopediaEntry", card, "headerTextNode", Text(screen, "Header"), "keypressTextNode", Obj("KeypressText", screen),
            "advanceCardOnMouseClick", advanceOnClick);
    }

    /// <summary>The credits roll.</summary>
    static GameObject CreditsPrefab()
    {
        GameObject credits = Prefab("CreditsRoll");
        credits.AddComponent<SpriteText>().Text = "Credits";
        credits.AddComponent<Credits>();
        // Launches the CreditsWatched achievement from the credits roll template.
        Add<AchievementLauncher>(credits, "type", Achievements.AchievementType.CreditsWatched);
        return credits;
    }

    /// <summary>A button that brings in a panel of the manager.</summary>
    static void PanelButton(GameObject parent, string name, UIPanelManager manager, int panel)
    {
        // A panel-switch button: a collider for clicks, a label showing the button's name, and the
        // index of the panel it brings in.
        GameObject go = Obj(name, parent);
        go.AddComponent<BoxCollider>();
        Text(go, "control_text", name);
        Add<UIBtnChangePanel>(go, "panelManager", manager, "panel", panel);
    }

    /// <summary>The options: volumes, graphics quality, full screen, subtitles, language, and the Steam and leaderboard buttons.</summary>
    static void BuildOptions(GameObject options)
    {
        // The music slider has no value names. The sound slider also gets a test effect built on
        // the options object.
        Slider<VolumeSlider>(options, "SliderMusic", new string[0], "audioLayer", AudioManager.AudioLayer.Music);
        Slider<VolumeSlider>(options, "SliderSound", new string[0], "audioLayer", AudioManager.AudioLayer.SoundEffects, "testEffect", Sound(options, "testEffect", 0.5f, false));
        // The four quality ids are marked for localisation instead of being shown as they are.
        Slider<GraphicsQualitySlider>(options, "SliderGraphicsQuality", new[] { "quality_fastest", "quality_simple", "quality_good", "quality_fantastic" }, "localizeSliderValues", true);
        // Each toggle object is named after its component type (for example FullscreenButton). The
        // component is added by Type, so its result is cast to MonoBehaviour to fill
        // scriptWithMethodToInvoke.
        foreach (System.Type toggle in new[] { typeof(FullscreenButton), typeof(SubtitlesButton), typeof(LanguageButton) })
        {
            UIStateToggleBtn button = Toggle(options, toggle.Name, "OnStateChanged");
            button.scriptWithMethodToInvoke = (MonoBehaviour)button.gameObject.AddComponent(toggle);
        }
        // Shows the German-only note when the language is German.
        Add<LanguageSwitch>(Text(options, "GermanOnlyNote", "Deutsch").gameObject, "visibleOnLanguage", Localizer.Language.German);
        foreach (string name in new[] { "SteamButton", "LeaderboardButton" })
        {
            GameObject button = Obj(name, options);
            button.AddComponent<BoxCollider>();
            Text(button, "control_text", name);
        }
        // These lookups by path only succeed because the loop above has already created both
        // buttons under Options.
        GameObject.Find("Options/SteamButton").AddComponent<SteamButtonToggle>();
        GameObject.Find("Options/LeaderboardButton").AddComponent<LeaderboardButtonToggle>();
        Text(options, "SteamIdText").gameObject.AddComponent<SteamIdText>();
    }

    /// <summary>
    /// Builds a slider: a clickable object, a Knob child whose travel is limited to -100 to 100,
    /// and a ValueText. The remaining fields come in name–value pairs, applied by stepping two at a
    /// time. The sound slider passes four items, giving two Set calls (audioLayer and testEffect).
    /// An odd count leaves the last name without a value, and fields[i + 1] throws.
    /// </summary>
    static T Slider<T>(GameObject parent, string name, string[] values, params object[] fields) where T : SliderControls
    {
        GameObject slider = Obj(name, parent);
        slider.AddComponent<BoxCollider>();
        slider.AddComponent<UIButton>();
        GameObject knob = Obj("Knob", slider);
        T controls = Add<T>(slider, "sliderKnob", knob, "valueText", Text(slider, "ValueText"), "valueEnumeration", values, "knobLimitLeft", -100f, "knobLimitRight", 100f);
        for (int i = 0; i < fields.Length; i += 2) Set(controls, (string)fields[i], fields[i + 1]);
        return controls;
    }

    public static void BuildPreLevel()
    {
        // The launch button is a root object that calls LaunchLevel on the level cycle.
        Cameras();
        GameObject selector = Obj("SatelliteSelector");
        Add<SatelliteSelector>(selector, "satelliteList", Obj("SatelliteList", selector).AddComponent<UIScrollList>());
        Button(null, "LaunchLevelButton", LevelCycle.Instance, "LaunchLevel");

        // Before the first level is played, the selection is taught step by step.
        LevelParameters level = LevelCycle.Instance.CurrentLevel;
        // The selection tutorial is built only when the current level is the first story level and
        // has not been passed. BuildLevel uses the same test for the level tutorial.
        if (level == LevelCycle.Instance.StoryLevels[0] && level.LevelCompletionState != LevelParameters.LevelCompletionStates.Passed)
        {
            GameObject launcher = Obj("SelectionTutorial");
            // These cards pass false for pauseGame, while the in-level tutorial cards keep the
            // default of true.
            Add<SelectionTutorialLauncher>(launcher, "tutorialProgressText", Text(launcher, "ProgressText"), "selectSatelliteInfo", Card("SelectSatelliteInfo", false),
                "researchInfo", Card("ResearchInfo", false), "assignResearchInfo", Card("AssignResearchInfo", false), "upgradeInfo", Card("UpgradeInfo", false));
            SkipButton(launcher);
        }
    }

    /// <summary>A tutorial card: its controls and a note with its text.</summary>
    static TutorialControls Card(string name, bool pauseGame = true)
    {
        // The content id comes from the card name. The regex inserts an underscore before each
        // capital letter that follows a lowercase letter, and the result is lowercased. For
        // example, SelectSatelliteInfo becomes Select_Satellite_Info and then
        // tutorial_select_satellite_info. The first capital has no lowercase letter before it, so
        // no leading underscore appears.
        GameObject card = Prefab(name);
        GameObject note = Obj("Note", card);
        Text(note, "TutorialText");
        Add<TutorialNote>(note, "tutorialContentsId", "tutorial_" + Regex.Replace(name, "(?<=[a-z])([A-Z])", "_$1").ToLowerInvariant());
        return Add<TutorialControls>(card, "pauseGame", pauseGame);
    }

    static TutorialArrow Arrow(string name)
    {
        // PackedSprite is added before TutorialArrow, which is the component returned.
        GameObject arrow = Prefab(name);
        arrow.AddComponent<PackedSprite>();
        return arrow.AddComponent<TutorialArrow>();
    }

    /// <summary>The skip button in the GUI's top right corner, on the GUI layer.</summary>
    static void SkipButton(GameObject launcher)
    {
        // The button is a root object with no method to invoke. It is placed at (400, 300, 0), and
        // its collider is set to 100 by 40 by 10. That step relies on Button having given the
        // object a BoxCollider, because GetComponent returns null otherwise.
        UIButton skip = Button(null, "SkipTutorialsButton", null, "");
        skip.transform.position = new Vector3(400, 300, 0);
        Set(skip.GetComponent<BoxCollider>(), "size", new Vector3(100, 40, 10));
        // The skip button refers to the launcher object, so one helper serves both the selection
        // and the level tutorials.
        Add<TutorialSkipButton>(skip.gameObject, "tutorialLauncher", launcher, "tutorialContentsId", "tutorial_skip");
    }

    /// <summary>
    /// The tutorial of the first level, until that level is passed: its launcher with the cards and
    /// arrows, the spot on the outer orbit where the aliens' path crosses it, which the gun is turned
    /// to, and the skip button.
    /// </summary>
    static void Tutorial()
    {
        GameObject launcher = Obj("TutorialLauncher");
        GameObject marker = Obj("ChaingunPositionMarker");
        // Rotating (7, 0, 0) by -30 degrees about the up axis gives about (6.06, 0, 3.5). That
        // point lies at distance 7, the radius of orbit2.
        marker.transform.position = Quaternion.AngleAxis(-30, Vector3.up) * new Vector3(7, 0, 0);
        // The marker is handed over as its SphereCollider. The eleven cards all pause the game
        // (the default), and five arrows are built for the launcher.
        Add<TutorialLauncher>(launcher, "tutorialProgressText", Text(launcher, "ProgressText"), "chaingunPositionMarker", marker.AddComponent<SphereCollider>(),
            "generalInfo", Card("GeneralInfo"), "generatorBuildInfo", Card("GeneratorBuildInfo"), "generatorBuiltMoney", Card("GeneratorBuiltMoney"),
            "researchBuildInfo", Card("ResearchBuildInfo"), "researchPoints", Card("ResearchPoints"), "weaponInfo", Card("WeaponInfo"), "orbitInfo", Card("OrbitInfo"),
            "chaingunPlacedInfo", Card("ChaingunPlacedInfo"), "damageInfo", Card("DamageInfo"), "repairInfo", Card("RepairInfo"), "finishedInfo", Card("FinishedInfo"),
            "tutorialArrowSw", Arrow("ArrowSw"), "tutorialArrowN", Arrow("ArrowN"), "tutorialArrowE", Arrow("ArrowE"), "tutorialArrowW", Arrow("ArrowW"),
            "chaingunPlacementArrow", Arrow("PlacementArrow"));
        SkipButton(launcher);
    }

    /// <summary>
    /// A level: the habitat at the centre, two orbits with two slots each, a wormhole sending its
    /// wavelets along a path, the controls and the game logic, and what the level's file adds:
    /// hazards, win targets and alien factors.
    /// </summary>
    public static void BuildLevel()
    {
        // The scene's own name picks the level content, so one builder serves every level scene
        // registered in RegisterAll.
        string file = Application.loadedLevelName;
        Cameras();
        // Found by the name Cameras gave it. The skybox camera and the CameraController go onto
        // this object.
        GameObject mainCamera = GameObject.Find("MainCamera");
        Obj("SkyboxCamera", mainCamera);
        CameraController cameraController = mainCamera.AddComponent<CameraController>();
        GameObject gameLogic = GameLogicPrefab();
        GameObject level = Obj("Level");
        // The game logic prefab is built first so that its MainGameLogic can be handed to
        // IngameLevel.
        Add<IngameLevel>(level, "gameLogic", gameLogic.GetComponent<MainGameLogic>(), "debugElementsPrefab", Prefab("DebugElements"));
        // The top-view button calls ToggleCamera on the controller added just above.
        Button(level, "TopViewButton", cameraController, "ToggleCamera");

        // A flat 100 by 100 collider, 0.01 thick, on its own named layer.
        GameObject background = Obj("BackgroundCollider");
        background.layer = LayerMask.NameToLayer("BackgroundCollider");
        background.transform.localScale = new Vector3(100, 0.01f, 100);
        background.AddComponent<MeshCollider>();

        GameObject orbits = Obj("Orbits", Obj("Environment"));
        // The inner orbit has radius 4 and is always manual. The outer orbit has radius 7 and is
        // manual only in Level1; every other level gets the automatic type.
        Orbit(orbits, "orbit1", 4, OrbitManager.OrbitMovementType.Manual);
        Orbit(orbits, "orbit2", 7, file == "Level1" ? OrbitManager.OrbitMovementType.Manual : OrbitManager.OrbitMovementType.Automatic);

        // The habitat is tagged Habitat, sits on SatelliteLayer, has a collider of radius 1 and
        // 200 health, and carries a named billboard child.
        GameObject habitat = Obj("Habitat");
        habitat.tag = "Habitat";
        habitat.layer = LayerMask.NameToLayer("SatelliteLayer");
        Add<SphereCollider>(habitat, "radius", 1f);
        Sounds(Add<Habitat>(habitat, "health", 200f, "deathExplosion", Effect("HabitatExplosion")));
        Obj("HabitatName", habitat).AddComponent<Billboard>();

        GameObject path = Obj("Path1", Obj("Paths"));
        path.AddComponent<SplineNavigationPath>();
        path.AddComponent<PathVisualizer>();
        // Path1 runs from (16, 0, 0) through two bends to the habitat at the origin. Its points
        // become children named Point0 to Point3.
        Vector3[] points = { new Vector3(16, 0, 0), new Vector3(10, 0, 6), new Vector3(5, 0, 3), new Vector3(0, 0, 0) };
        for (int i = 0; i < points.Length; i++) Obj("Point" + i, path).transform.position = points[i];

        GameObject timeline = Obj("Timeline");
        timeline.AddComponent<Waves>();
        // Arcade stops here with the timeline and no wormhole. BuildArcade adds its paths and
        // logic after this returns.
        if (file == "Arcade") return;
        GameObject wormhole = Obj("Wormhole", timeline);
        Add<Wormhole>(wormhole, "openTime", 2f);
        // The wormhole sits at the first path point, (16, 0, 0), where the aliens' path begins.
        wormhole.transform.position = points[0];
        // Only Level2, Challenge1 and Challenge2 have cases here. Level1 and Challenge3 both fall
        // to the default.
        switch (file)
        {
            case "Level2":
                // The second chapter: kamikazes, saucers and a lancer, with a higher bounty.
                Wave(wormhole, "Wave1", Prefabs.Kamikazoid, 3, 0);
                Wave(wormhole, "Wave2", Prefabs.Saucer, 2, 3);
                Wave(wormhole, "Wave3", Prefabs.Lancer, 1, 5);
                Add<AlienBountyFactor>(level, "bountyFactor", 1.5f);
                break;
            case "Challenge1":
                // Abductors in an asteroid field under radiation, faster aliens, won with money saved up.
                Wave(wormhole, "Wave1", Prefabs.Drone, 2, 0);
                // The last argument overrides the default delay of 1 between spawns, here giving 2
                // for the abductors.
                Wave(wormhole, "Wave2", Prefabs.Abductor, 2, 3, 2);
                Add<AsteroidSpawner>(Obj("AsteroidSpawner", level), "hazardPrefab", Prefabs.Asteroid, "spawnInterval", 5f);
                Add<RadiationModifier>(Obj("Radiation", level), "damage", Prefabs.Damage(0.5f, 0));
                Add<MoneyTarget>(level, "moneyTarget", 400f);
                Add<AlienSpeedFactor>(level, "speedFactor", 1.2f);
                break;
            case "Challenge2":
                // Breeders, stray hazards and a sun lance for a while; won with research, the meter runs 30 s.
                Wave(wormhole, "Wave1", Prefabs.Breeder, 2, 0, 2);
                Wave(wormhole, "Wave2", Prefabs.Drone, 2, 4);
                // The sun lance has no navigation path. It is placed at (-12, 0, 0.2), turned to
                // face the origin, and given spawn and removal times of 2 and 6.
                GameObject lance = Obj("SunLance", wormhole);
                lance.transform.position = new Vector3(-12, 0, 0.2f);
                lance.transform.LookAt(Vector3.zero);
                Add<Wavelet>(lance, "alienPrefab", Prefabs.SunLancer, "numberOfAliensToSpawn", 0, "spawnTimeFromWormholeStart", 2f, "sceneItemRemovalTime", 6f);
                Add<HazardSpawner>(Obj("HazardSpawner", level), "hazardPrefab", Prefabs.Asteroid, "spawnInterval", 6f);
                Add<ResearchTarget>(level, "researchTarget", 15f);
                Add<AlienDamageFactor>(level, "damageFactor", 0.5f);
                Add<WaveCounterTime>(level, "endTime", 30f);
                break;
            default:
                // Drones, the mothership, a boss, then saucers and more drones; the first story level holds
                // the tutorial until it is passed.
                Wave(wormhole, "Wave1", Prefabs.Drone, 4, 0);
                Wave(wormhole, "5Mothership", Prefabs.Mothership, 1, 4);
                Wave(wormhole, "Wave2", Prefabs.Saucer, 1, 12);
                Wave(wormhole, "Wave3", Prefabs.Drone, 2, 30);
                // Same test as in BuildPreLevel. Only the first story level, before it is passed,
                // gets the tutorial.
                LevelParameters current = LevelCycle.Instance.CurrentLevel;
                if (current == LevelCycle.Instance.StoryLevels[0] && current.LevelCompletionState != LevelParameters.LevelCompletionStates.Passed) Tutorial();
                break;
        }
    }

    /// <summary>
    /// Each wavelet is a child of the wormhole and follows Path1. It finds Path1 by the Paths/Path1
    /// path, so the paths must be built before any Wave call.
    /// </summary>
    static Wavelet Wave(GameObject wormhole, string name, GameObject alien, int count, float start, float delay = 1f)
    {
        return Add<Wavelet>(Obj(name, wormhole), "alienPrefab", alien, "navigationPath", GameObject.Find("Paths/Path1").GetComponent<NavigationPath>(),
            "numberOfAliensToSpawn", count, "spawnTimeFromWormholeStart", start, "delayBetweenSpawns", delay);
    }

    /// <summary>
    /// The arcade: the level without its wormhole, two paths for the generated waves, and the
    /// arcade logic with its enemies, wave texts, score text and asteroid spawner.
    /// </summary>
    public static void BuildArcade()
    {
        // BuildLevel returns early for Arcade, so the scene holds the level, Path1 and the
        // timeline, but no wormhole or waves.
        BuildLevel();
        GameObject second = Obj("Path2", GameObject.Find("Paths"));
        second.AddComponent<SplineNavigationPath>();
        second.AddComponent<PathVisualizer>();
        // Path2 mirrors Path1 through the origin: each point is Path1's negated, from (-16, 0, 0)
        // to the habitat.
        Vector3[] points = { new Vector3(-16, 0, 0), new Vector3(-10, 0, -6), new Vector3(-5, 0, -3), new Vector3(0, 0, 0) };
        for (int i = 0; i < points.Length; i++) Obj("Point" + i, second).transform.position = points[i];

        // Templates the arcade logic instantiates: an empty wavelet, a wave info text with a
        // timeout of 3, and an asteroid spawner with a 2-second interval.
        GameObject waveletTemplate = Prefab("WaveletTemplate");
        waveletTemplate.AddComponent<Wavelet>();
        GameObject waveInfo = Prefab("WaveInfoText");
        Text(waveInfo, "Text");
        Add<TimedObjectDestructor>(waveInfo, "timeOut", 3f);
        GameObject spawner = Prefab("AsteroidSpawner");
        Add<AsteroidSpawner>(spawner, "hazardPrefab", Prefabs.Asteroid, "spawnInterval", 2f);
        // The arcade tutorial template gets its own content id and text. ArcadeLogic receives its
        // TutorialControls component.
        GameObject tutorial = Prefab("ArcadeTutorial");
        Add<TutorialNote>(tutorial, "tutorialContentsId", "arcade_tutorial");
        Text(tutorial, "TutorialText");
        tutorial.AddComponent<TutorialControls>();
        GameObject arcade = Obj("ArcadeLogic");
        // The three path visualization settings are fresh objects with default values.
        Add<ArcadeLogic>(arcade, "waveletTemplatePrefab", waveletTemplate, "waveInfoTextPrefab", waveInfo, "asteroidSpawnerPrefab", spawner,
            "arcadeTutorialPrefab", tutorial.GetComponent<TutorialControls>(), "scoreText", Text(arcade, "ScoreText"),
            "gorgPath", new PathVisualizationParameters(), "brainriderPath", new PathVisualizationParameters(), "sunbotPath", new PathVisualizationParameters(),
            "enemyPrefabs", new[] { Enemy(Prefabs.Drone, 10, 1, 1f), Enemy(Prefabs.Kamikazoid, 15, 2, 1.5f), Enemy(Prefabs.Saucer, 25, 3, 2f) });
    }

    /// <summary>
    /// Each enemy has a cost, the wave it belongs to and a spawn interval. The arcade uses drones
    /// (10, wave 1, 1 s), kamikazes (15, wave 2, 1.5 s) and saucers (25, wave 3, 2 s).
    /// </summary>
    static ArcadeEnemy Enemy(GameObject alien, int cost, int wave, float interval)
    {
        return new ArcadeEnemy { alienPrefab = alien, cost = cost, wave = wave, spawnInterval = interval };
    }

    /// <summary>
    /// The game logic prefab that IngameLevel instantiates: the controls, the HUD (money, wave
    /// meter, surveillance list with its faction stats) and the in-game menu with its how-to-play pages.
    /// </summary>
    static GameObject GameLogicPrefab()
    {
        GameObject gameLogic = Prefab("GameLogic");
        gameLogic.AddComponent<MainGameLogic>();

        GameObject controls = Obj("Controls", gameLogic);
        GameObject handle = Prefab("RotationHandle");
        handle.AddComponent<PackedSprite>();
        GameObject locked = Prefab("RotationLocked");
        locked.AddComponent<PackedSprite>();
        // The pointer controls receive the upgrade menu template, a new material for ghosts, and
        // the rotation handle and locked-rotation sprite templates.
        Add<PointerControls>(controls, "upgradeMenuPrefab", UpgradeMenuPrefab(), "ghostMaterial", new Material(), "rotationHandlePrefab", handle, "rotationLockedPrefab", locked);
        Add<BuildBayManager>(controls, "satelliteScrollerPrefab", Prefabs.SatelliteScroller);

        GameObject hud = Obj("Hud", gameLogic);
        // Viewport coordinate (0, 1) is the top-left corner in Unity's viewport space, where the
        // origin is the bottom left.
        Add<ScreenPlacement>(hud, "viewPortCoordinates", new Vector2(0, 1));
        // FieldType is a non-public nested enum of GuiInfoText, so it is fetched by reflection
        // with BindingFlags.NonPublic and the MoneyInfo value is parsed from its name. If the
        // nested type is not found, GetNestedType returns null and Enum.Parse throws.
        Add<GuiInfoText>(Text(hud, "MoneyText").gameObject, "infoFieldType", System.Enum.Parse(typeof(GuiInfoText).GetNestedType("FieldType", System.Reflection.BindingFlags.NonPublic), "MoneyInfo"));
        GameObject counter = Obj("WaveCounter", hud);
        // Add is called with no fields just to put a PackedSprite on each marker template and
        // return it.
        Add<WaveCounter>(counter, "waveCounterMeterSprite", Sprite(counter, "Meter"), "waveCounterGlowSprite", Sprite(counter, "Glow"),
            "waveMarkerGorgPrefab", Add<PackedSprite>(Prefab("GorgMarker")), "waveMarkerSundroidPrefab", Add<PackedSprite>(Prefab("SundroidMarker")),
            "waveMarkerBrainriderPrefab", Add<PackedSprite>(Prefab("BrainMarker")));
        // Finds the Meter sprite by the child name Sprite gave it and sets its width to 200.
        counter.transform.FindChild("Meter").GetComponent<PackedSprite>().width = 200;

        FactionStats(hud);
        GameObject surveillance = Obj("SurveillanceScroller", hud);
        UIScrollList list = surveillance.AddComponent<UIScrollList>();
        // One surveillance list item per alien prefab, seven in all, built by SurveillanceItem.
        SurveillanceScroller scroller = Add<SurveillanceScroller>(surveillance, "surveillanceListItemPrefab",
            new[] { Prefabs.Drone, Prefabs.Saucer, Prefabs.Mothership, Prefabs.Kamikazoid, Prefabs.Lancer, Prefabs.Abductor, Prefabs.Breeder }.Select(SurveillanceItem).ToArray(),
            "infoPanelHeaderText", Text(surveillance, "InfoHeader"), "infoPanelText", Text(surveillance, "InfoText"));
        // Clicking a surveillance item calls SurveillanceItemClicked on the scroller.
        list.scriptWithMethodToInvoke = scroller;
        list.methodToInvoke = "SurveillanceItemClicked";

        GameObject menu = Obj("IngameMenu", gameLogic);
        GameObject panels = Obj("HowToPlayPanels", menu);
        UIPanelManager panelManager = panels.AddComponent<UIPanelManager>();
        Obj("MenuPanel", panels).AddComponent<UIPanel>();
        // Four how-to-play panels with indexes 21 to 24. Each has its own screen and notes
        // templates.
        for (int i = 1; i <= 4; i++)
        {
            GameObject panel = Obj("HowToPlayPanel" + i, panels);
            Add<UIPanel>(panel, "index", 20 + i);
            Add<HowToPlayInstancer>(panel, "howToPlayScreen", Prefab("HowToPlayScreen" + i), "howToPlayNotes", Prefab("HowToPlayNotes" + i));
        }
        IngameMenuControls menuControls = Add<IngameMenuControls>(menu, "howToPlayPanelParent", panels);
        // Each pair is a button name and the IngameMenuControls method it calls on the shared
        // menuControls.
        foreach (string[] button in new[] { new[] { "PauseButton", "Pause" }, new[] { "ResumeButton", "Unpause" }, new[] { "ReplayButton", "ReplayLevel" },
            new[] { "SkipButton", "SkipLevel" }, new[] { "ExitButton", "ExitToMain" }, new[] { "HowToPlayButton", "OpenHowToPlay" } })
            Button(menu, button[0], menuControls, button[1]);
        UIStateToggleBtn fastForward = Toggle(menu, "FastForwardButton", "InvokeToggleFastForward");
        fastForward.states = new[] { "Normal", "Fast" };
        // The fast-forward toggle has two states. Its target is a separate IngameMenuControls
        // added on the toggle's own object, not menuControls.
        fastForward.scriptWithMethodToInvoke = fastForward.gameObject.AddComponent<IngameMenuControls>();

        GameObject graphics = Obj("HowToPlayControlGraphics", menu);
        Text(graphics, "HowToPlayPageText");
        foreach (string[] button in new[] { new[] { "NextPageButton", "NextHowToPlay" }, new[] { "PreviousPageButton", "PreviousHowToPlay" }, new[] { "BackButton", "HideHowToPlayControls" } })
        {
            GameObject go = Obj(button[0], graphics);
            go.AddComponent<BoxCollider>();
            Text(go, "control_text");
            // Each page button switches panels through the how-to-play panel manager and calls its
            // method on a HowToPlayControls on the same object. BackButton gets panel 0, and the
            // two page buttons get -1.
            Add<UIBtnChangePanel>(go, "panelManager", panelManager, "methodToInvoke", button[1], "scriptWithMethodToInvoke", go.AddComponent<HowToPlayControls>(),
                "panel", button[0] == "BackButton" ? 0 : -1);
        }
        return gameLogic;
    }

    static void FactionStats(GameObject parent)
    {
        // Used both on the encyclopedia card back and in the HUD. Four stats are star rows; Type
        // and Weakness are text stats.
        GameObject stats = Obj("FactionStats", parent);
        // For Type and Weakness, the text's parent is passed, which is the Type or Weakness object
        // itself.
        Add<FactionStatsController>(stats, "healthStat", Stat(stats, "Health"), "damageStat", Stat(stats, "Damage"), "rangeStat", Stat(stats, "Range"),
            "speedStat", Stat(stats, "Speed"), "typeStat", Text(Obj("Type", stats), "TypeValueText").transform.parent.gameObject,
            "weaknessStat", Text(Obj("Weakness", stats), "WeaknessValueText").transform.parent.gameObject);
    }

    static FactionStat Stat(GameObject parent, string name)
    {
        // Each star stat gets templates for full, empty and alien stars.
        return Add<FactionStat>(Obj(name, parent), "fullStarPrefab", Prefab("FullStar"), "emptyStarPrefab", Prefab("EmptyStar"), "alienStarPrefab", Prefab("AlienStar"));
    }

    static SurveillanceListItem SurveillanceItem(GameObject alien)
    {
        // The item is named Surveillance plus the alien's name and labelled with that name. It is
        // linked to the alien prefab's Alien component.
        GameObject item = Prefab("Surveillance" + alien.name);
        item.AddComponent<BoxCollider>();
        Text(item, "control_text", alien.name);
        item.AddComponent<UIButton>();
        return Add<SurveillanceListItem>(item, "assignedAlienPrefab", alien.GetComponent<Alien>());
    }

    /// <summary>The menu over a built satellite: upgrade, sell and repair, and the upgrade pad.</summary>
    static GameObject UpgradeMenuPrefab()
    {
        // Each button is put on the EzGui layer, with a collider, a label and a shadow text. Its
        // UIButton is given the method name, and its controls type is added by Type.
        GameObject menu = Prefab("UpgradeMenu");
        foreach ((string name, string method, System.Type controls) in new[] { ("UpgradeButton", "UpgradeSatellite", typeof(UpgradeButtonControls)),
            ("SellButton", "SellSatellite", typeof(SellButtonControls)), ("RepairButton", "RepairSatellite", typeof(RepairButtonControls)) })
        {
            GameObject go = Obj(name, menu);
            go.layer = LayerMask.NameToLayer("EzGui");
            go.AddComponent<BoxCollider>();
            Text(go, "control_text");
            Text(go, "shadow_text");
            Add<UIButton>(go, "methodToInvoke", method);
            go.AddComponent(controls);
        }
        // The upgrade pad gets an empty-button template.
        Add<SatelliteUpgradePadControls>(Obj("UpgradePad", menu), "emptyButtonPrefab", Prefab("EmptyButton"));
        return menu;
    }

    /// <summary>
    /// CircularOrbit allows rotating only for the manual movement type. The two slots sit at
    /// opposite ends of the x axis: for orbit2, with radius 7, they are at (7, 0, 0) and (-7, 0,
    /// 0).
    /// </summary>
    static void Orbit(GameObject parent, string name, float radius, OrbitManager.OrbitMovementType movement)
    {
        GameObject orbit = Obj(name, parent);
        Add<CircularOrbit>(orbit, "radius", radius, "allowRotating", movement == OrbitManager.OrbitMovementType.Manual);
        Add<OrbitManager>(orbit, "orbitRadius", radius, "orbitMovementType", movement);
        for (int i = 0; i < 2; i++)
        {
            GameObject slot = Obj("slot" + i, orbit);
            slot.transform.position = new Vector3(i == 0 ? radius : -radius, 0, 0);
            // Each slot is a trigger sphere of radius 0.8 with a hidden sprite.
            Add<SphereCollider>(slot, "radius", 0.8f, "isTrigger", true);
            slot.AddComponent<PackedSprite>().Hide(true);
            slot.AddComponent<SatelliteSlot>();
        }
    }

    /// <summary>The post-level screen: result texts, the victory node, the medals, the continue button and a retry.</summary>
    public static void BuildPostLevel()
    {
        Cameras();
        Add<VictoryText>(Obj("VictoryText"), "prefabToInstantiate", Prefab("VictoryBanner"));
        // The same VictoryText component shows the game-over banner, with showOnVictory set to
        // false.
        Add<VictoryText>(Obj("GameOverText"), "prefabToInstantiate", Prefab("GameOverBanner"), "showOnVictory", false);
        GameObject nodes = Obj("VictoryNodes");
        Add<VictoryScreenSelector>(nodes, "storyVictoryNode", Obj("StoryVictory", nodes), "challengeVictoryNode", Obj("ChallengeVictory", nodes));

        GameObject results = Obj("Results");
        GameObject medals = Obj("Medals", results);
        // One sprite per MedalManager.Medals value, named by its ToString. The next line requires
        // one of them to be named Investor, and MedalManager is added only once all the sprites
        // exist.
        foreach (MedalManager.Medals medal in System.Enum.GetValues(typeof(MedalManager.Medals)))
            Sprite(medals, medal.ToString());
        GameObject.Find("Medals/Investor").AddComponent<ChallengeMedal>();
        medals.AddComponent<MedalManager>();
        // Here the card screen advances on mouse click, unlike the encyclopedia scroller's.
        Add<NewSatelliteInfo>(Obj("NewSatelliteInfo", results), "encyclopediaPrefab", EncyclopediaPrefab(true));
        // Builds the UpgradeInfo card as a template and places an instantiated copy of it in the
        // scene, named UpgradeTutorial.
        GameObject upgradeNote = (GameObject)Object.Instantiate(Card("UpgradeInfo", false).gameObject);
        upgradeNote.name = "UpgradeTutorial";
        Add<TutorialUpgrade>(upgradeNote, "stageForRemoval", TutorialUpgrade.TutorialStages.UpgradeTutorial);
        GameObject token = Obj("UpgradeTokenInfo", results);
        token.AddComponent<SpriteText>();
        // The token info keeps a TokenEffects child as its effects object.
        Add<UpgradeTokenInfo>(token, "effects", Obj("TokenEffects", token));

        GameObject proceed = Obj("ContinueButton");
        ContinueButtonControls continueControls = proceed.AddComponent<ContinueButtonControls>();
        // The continue button's child calls ProceedFromPostLevel on the ContinueButtonControls of
        // its parent. The retry button calls GoToCurrentLevel on the level cycle.
        Button(proceed, "Button", continueControls, "ProceedFromPostLevel");
        Button(null, "RetryButton", LevelCycle.Instance, "GoToCurrentLevel");
    }
}
