/*
 * Gathers gameplay statistics for one run of the game: level outcomes, per-level scores and
 * satellite activity. It builds an XML record of the run, saves it locally on PC and forwards
 * events to an analytics binding. Gameplay code reports events through the singleton's methods,
 * and LevelStarted must come before the matching level-ending call so that start time, level data
 * and per-level satellite counters exist. Scores and lifetime counters go into GameProgress, and
 * crossing their thresholds sends achievement events. At startup the file saved by the previous
 * run is zipped and posted before the new run's record overwrites it.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;
using System;
using System.Collections.Generic;
using Ionic.Zip;

public class StatisticsCollector : MonoBehaviour
{
	private const string TotalEnemiesDestroyedKey = "stats_enemies_destroyed";
	private const string TotalEnemiesDestroyedWithBeamLinkKey = "stats_enemies_destroyed_with_beam_link";
	private const string TotalAsteroidsDestroyedKey = "stats_asteroids_destroyed";
	private const string totalScoreKey = "total_score";
	private const string arcadeScoreKey = "arcade_score";
	
	/// <summary>
	/// Set by the first Awake; a later collector logs an error and leaves this pointing at the
	/// first one.
	/// </summary>
	private static StatisticsCollector instance = null;

	/** Where the zipped statistics of the previous run are posted. */
	public string statisticsUrl = "http://clients.example/calico/unstoppablegorg/statsreceive";
	
	private string platform;
	private string gameVersion;
	private ulong playerId;
	private int levelsCompleted;
	private LevelParameters lastLevelPlayed;
	private float lastLevelStartTime;
	private float timeSpentInGame;
	/// <summary>
	/// The XML record of the current run, created in Awake; every level and satellite call relies
	/// on it existing.
	/// </summary>
	private StatisticsData statistics;
	/// <summary>
	/// This flag and brainSpawned are never reset, so each leader achievement fires at most once
	/// per collector lifetime, not once per level.
	/// </summary>
	private bool sundroidSpawned;
	private bool brainSpawned;
	/// <summary>
	/// Replaced with a fresh object in LevelStarted, so a reference held from an earlier level
	/// keeps that level's values.
	/// </summary>
	private LevelStatistics levelStatistics = new LevelStatistics();
	private SessionHandler sessionHandler = new SessionHandler();

	public LevelStatistics GetLevelStatistics()
	{
		return levelStatistics;
	}
	
	public static StatisticsCollector Instance 
	{
		get 
		{
			// A missing instance is only reported; the getter still returns null to the caller.
			if (!instance)
			{
				AssertUtility.Error("StatisticsCollector instance is not valid. StatisticsCollector is probably missing from the scene.");
			}
			return instance;
		}
	}

	public void GameStarted()
	{
		// Opens the game_session element that every later level_session is appended under.
		statistics.StartGameSession();
		
		// just to be sure that something has been written on the disk (so we don't shaft the user)
		SaveToDisk();
		
		FlurryBinding.startSession("YOUR_FLURRY_API_KEY");
	}

	public void LevelStarted()
	{
		levelStatistics = new LevelStatistics();
		
		// Kept so OnApplicationQuit can log the last level file.
		lastLevelPlayed = LevelCycle.Instance.CurrentLevel;
		lastLevelStartTime = Time.realtimeSinceStartup;
		int difficulty = (int) LevelCycle.Instance.Difficulty.ActiveDifficulty;
		// Also disables GameProgress auto-save until EndLevelSession turns it back on.
		statistics.StartLevelSession(LevelCycle.Instance.CurrentLevel.levelFile, LevelCycle.Instance.CurrentLevelNumber, difficulty);
		SaveToDisk();
	}

	public void LevelRestarted()
	{
		// Time in levels is added up by all four ending methods; the difference between the game's
		// total time and this sum is reported as menu time.
		timeSpentInGame += Time.realtimeSinceStartup - lastLevelStartTime;
		EndLevelSession(LevelCompletionStatus.Restarted);
	}

	public void LevelCompleted()
	{
		timeSpentInGame += Time.realtimeSinceStartup - lastLevelStartTime;
		// The counter goes up before EndLevelSession so the completion is counted even when the
		// later steps fail.
		levelsCompleted++;
		EndLevelSession(LevelCompletionStatus.Completed);
		
		EventManager.Send(new AchievementEvent("first_victory"));
		
		if (LevelCycle.Instance.Difficulty.ActiveDifficulty == DifficultyManager.DifficultyLevel.Brutal)
		{
			EventManager.Send(new AchievementEvent("brutal_victory"));	
		}
		
		// Counts satellite kinds with at least one build in the level that just ended; the
		// dictionary lives until the next StartLevelSession, so the value is still readable here.
		if (statistics.SatelliteTypesUsed() == 1)
		{
			EventManager.Send(new AchievementEvent("one_satellite_man"));
		}
		
		// Leftover credits are truncated to an int and tripled, then AddScore applies the speed
		// and difficulty scaling.
		AddScore(3*(int)levelStatistics.creditsLeft);
	}

	public void LevelFailed()
	{
		timeSpentInGame += Time.realtimeSinceStartup - lastLevelStartTime;
		EndLevelSession(LevelCompletionStatus.Failed);
	}
	
	public void LevelQuitToMenu()
	{
		timeSpentInGame += Time.realtimeSinceStartup - lastLevelStartTime;
		EndLevelSession(LevelCompletionStatus.QuitToMenu);
	}

	/// <summary>
	/// Adds a scaled score to the current level: doubled when the game runs faster than real time,
	/// then scaled by difficulty with integer maths. Example: 100 at time scale 2 on Hard gives
	/// 200, then 150*200/100 = 300. Normal matches no branch and stays unchanged.
	/// </summary>
	private void AddScore(int score)
	{
		int scaledScore;
		
		if (Time.timeScale > 1.0f)
		{
			scaledScore = 2*score;
		}
		else
		{
			scaledScore = score;
		}

		// E 0.5f, N 1.0f, H 1.5f, HH 2.0f
		DifficultyManager.DifficultyLevel level = LevelCycle.Instance.Difficulty.ActiveDifficulty;
		if (level == DifficultyManager.DifficultyLevel.Easy)
		{
			// Integer division rounds down: a scaled score of 3 on Easy becomes 50*3/100 = 1.
			scaledScore = 50 * scaledScore / 100;
		}
		else if (level == DifficultyManager.DifficultyLevel.Hard)
		{
			scaledScore = 150 * scaledScore / 100;
		}
		else if (level == DifficultyManager.DifficultyLevel.Brutal)
		{
			scaledScore = 200 * scaledScore / 100;
		}

		levelStatistics.score += scaledScore;
	}

	/// <summary>
	/// Compares the level score with the stored best for this level and adjusts the stored total by
	/// the difference. Example: best 500, new score 800, total 10000 gives a total of 10000 - 500 +
	/// 800 = 10300.
	/// </summary>
	public void ScoringFinished()
	{
		string packedName = LevelCycle.Instance.CurrentLevel.PackedKey() + "_s";
		int preHighScore = GameProgress.GetInt(packedName, 0);
		// When there is no new best, highscore shows the earlier best and not this run's score.
		levelStatistics.highscore = preHighScore;
		
		int lastTotal = GameProgress.GetInt(totalScoreKey, 0);
		
		int total = lastTotal;
		
		if (levelStatistics.score > preHighScore)
		{
			// New high score.
			levelStatistics.highscore = levelStatistics.score;
			GameProgress.SetInt(packedName, levelStatistics.score);
			
			// Update total.
			total -= preHighScore;
			total += levelStatistics.score;
			GameProgress.SetInt(totalScoreKey, total);
			
			EventManager.Send(new NewTotalScoreEvent(total));
		}
		
		// Checked on every call with the unchanged total too, so the achievement can be sent again
		// when no high score was set.
		if (total >= 10000000)
		{
			EventManager.Send(new AchievementEvent("elite_defender"));
		}
		
		if (LevelCycle.Instance.CurrentLevel.IsArcade())
		{
			// For arcade levels the stored arcade score is overwritten with this level's best,
			// whether or not it changed.
			GameProgress.SetInt(arcadeScoreKey, levelStatistics.highscore);
			
			EventManager.Send(new NewArcadeScoreEvent(levelStatistics.highscore));
		}
	}
	
	public int GetTotalScore()
	{
		return GameProgress.GetInt(totalScoreKey, 0);
	}
	
	public int GetArcadeScore()
	{
		return GameProgress.GetInt(arcadeScoreKey, 0);
	}

	public void AlienDestroyed(Alien alien)
	{
		// The per-level counter and the lifetime counter are kept apart; only the lifetime value
		// drives the achievement progress.
		levelStatistics.enemiesDestroyed++;
		
		int enemiesDestroyedTotal = GameProgress.GetInt(TotalEnemiesDestroyedKey, 0);
		enemiesDestroyedTotal++;
		GameProgress.SetInt(TotalEnemiesDestroyedKey, enemiesDestroyedTotal);
		
		EventManager.Send(new AchievementProgressEvent("skeet_shooting", enemiesDestroyedTotal));
		
		// The bounty is scaled by ten before AddScore applies speed and difficulty.
		AddScore(10 * alien.MoneyBounty);
	}

	public void AlienDestroyedWithBeamLink()
	{
		int enemiesDestroyedWithBeamLinkTotal = GameProgress.GetInt(TotalEnemiesDestroyedWithBeamLinkKey, 0);
		enemiesDestroyedWithBeamLinkTotal++;
		GameProgress.SetInt(TotalEnemiesDestroyedWithBeamLinkKey, enemiesDestroyedWithBeamLinkTotal);
		
		EventManager.Send(new AchievementProgressEvent("beamer", enemiesDestroyedWithBeamLinkTotal));
	}

	public void AsteroidDestroyed()
	{
		int asteroidsDestroyedTotal = GameProgress.GetInt(TotalAsteroidsDestroyedKey, 0);
		asteroidsDestroyedTotal++;
		GameProgress.SetInt(TotalAsteroidsDestroyedKey, asteroidsDestroyedTotal);
		
		EventManager.Send(new AchievementProgressEvent("stardust", asteroidsDestroyedTotal));
	}

	/// <summary>
	/// Each medal raises the medal count; only the five listed kinds add points, any other value
	/// adds none.
	/// </summary>
	public void MedalEarned(MedalManager.Medals medal)
	{
		levelStatistics.medalsEarned++;
		
		switch (medal)
		{
		case MedalManager.Medals.Scientist:
			AddScore(1000);
			break;
		case MedalManager.Medals.Investor:
			AddScore(1000);
			break;
		case MedalManager.Medals.Engineer:
			AddScore(5000);
			break;
		case MedalManager.Medals.Perfectionist:
			AddScore(10000);
			break;
		case MedalManager.Medals.Hero:
			AddScore(15000);
			break;
		}
	}

	public void MoneyGenerated(float amount)
	{
		levelStatistics.creditsGenerated += amount;
		// The amount is truncated before scaling: 2.7 credits give 100*2 = 200 before AddScore.
		AddScore(100*(int)amount);
	}

	public void MoneySpent(float amount)
	{
		float oldMoneySpent = levelStatistics.moneySpent;
		levelStatistics.moneySpent += amount;
		
		// Sent only on the call where the level total first reaches the threshold. Example: 14000
		// plus 2000 crosses it once, and later spending in the same level does not. The counter
		// resets with each new LevelStatistics.
		if (oldMoneySpent < 15000.0f && levelStatistics.moneySpent >= 15000.0f)
		{
			EventManager.Send(new AchievementEvent("spare_no_expense"));
		}
	}

	public void ResearchGenerated(float amount)
	{
		levelStatistics.researchGenerated += amount;
		AddScore(100*(int)amount);
	}
	
	public void SatelliteBuilt(Satellite satellite)
	{
		// Counts are keyed by the card's nameTextId, while the two flags below compare the raw
		// object name.
		string name = Encyclopedia.ResolveCard(satellite.name).nameTextId;
		statistics.AddSatelliteBuilt(name);
		
		if (satellite.name == "CannonLevel1")
		{
			levelStatistics.blastCannonBuilt = true;
		}
		
		if (satellite.name == "RepairStationLevel1")
		{
			levelStatistics.repairStationBuilt = true;
		}
	}

	public void SatelliteSold(Satellite satellite)
	{
		string name = Encyclopedia.ResolveCard(satellite.name).nameTextId;
		statistics.AddSatelliteSold(name);
	}

	public void SatelliteRepaired(Satellite satellite)
	{
		string name = Encyclopedia.ResolveCard(satellite.name).nameTextId;
		statistics.AddSatelliteRepaired(name);
	}

	public void SatelliteDestroyed(Satellite satellite)
	{
		levelStatistics.satellitesLost++;
		
		string name = Encyclopedia.ResolveCard(satellite.name).nameTextId;
		statistics.AddSatelliteDestroyed(name);
	}

	public void SatelliteUpgraded(Satellite satellite, int fromLevel)
	{
		string name = Encyclopedia.ResolveCard(satellite.name).nameTextId;
		statistics.AddSatelliteUpgraded(name, fromLevel);
	}

	public string DataFolder()
	{
		// The base is the per-user local application data folder, so the file stays on this
		// machine.
		string base_path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
		return base_path + "/Minotec/Unstoppable Gorg/statistics";
	}

	public string DataFile()
	{
		return DataFolder() + "/statistics.xml";
	}

	private enum LevelCompletionStatus
	{
		Completed,
		Failed,
		Restarted,
		QuitToMenu
	}
	
	/// <summary>
	/// Shared ending for all four outcomes. It records habitat health and the level's play time,
	/// money and research, writes the level_session element, then saves. A scene object named
	/// GameLogic is required.
	/// </summary>
	private void EndLevelSession(LevelCompletionStatus status)
	{
		MainGameLogic gameLogic = AssertUtility.CheckedFind("GameLogic", gameObject, "StatisticsCollector: game logic not found").GetComponent<MainGameLogic>();

		float habitatHealth = 0.0f;
		Habitat habitat = gameLogic.GetHabitat();
		// With no habitat the health stays 0.
		if (habitat)
		{
			habitatHealth = habitat.HealthLeftRatio();
		}

		float completionTime = Time.realtimeSinceStartup - lastLevelStartTime;
		float remainingMoney = LevelCycle.Instance.ActiveLevelSession.Money;
		float researchPoints = LevelCycle.Instance.ActiveLevelSession.ResearchPoints;

		levelStatistics.habitatHealth = habitatHealth;
		statistics.EndLevelSession(status, completionTime, (int)remainingMoney, (int)researchPoints);
		
		SaveToDisk();
		// Progress is saved before auto-save is turned back on; StartLevelSession switched it off
		// for the length of the level.
		GameProgress.Save();
		GameProgress.SetAutoSave(true);
	}

	/// <summary>
	/// Returns the platform user id on PC when that integration is enabled, and 0 in every other
	/// case, so a 0 id means no known player.
	/// </summary>
	private ulong PlayerId()
	{
		ulong playerId = 0;
		
		if (ComputerInfo.Instance.TargetPlatform() == ComputerInfo.ContentTargetPlatform.Pc)
		{
			if (Steam.Instance.SteamEnabled)
			{
				playerId = Steam.Instance.GetSteamId();
			}
		}
		else
		{
			playerId = 0; // mobile
		}
		
		return playerId;
	}

	void Awake()
	{
		// Keeps the collector alive across scene loads so one run's record spans all levels.
		DontDestroyOnLoad(this);

		if (instance != null)
		{
			AssertUtility.Error("You can have only one StatisticsCollector in the scene!");
		}
		else
		{
			instance = this;
		}
		
		platform = ComputerInfo.Instance.TargetPlatform().ToString();
		gameVersion = VersionManager.ReleaseNumber;
		playerId = PlayerId();

		// Must run before the new record and GameStarted: SaveToDisk opens the file with
		// FileMode.Create, which would wipe the previous run's data before it was sent.
		SendSavedStatistics();
		statistics = new StatisticsData(playerId, platform, gameVersion, "0");
		
		// Starts the game session straight away, so the saved file already has a game_session
		// element even when the run ends abnormally.
		GameStarted();
		
		EventManager.Connect<AlienSpawnedEvent>(ReceiveAlienSpawnedEvent);
		EventManager.Connect<MainMenuStartEvent>(ReceiveMainMenuStartEvent);
		EventManager.Connect<PreLevelLaunchEvent>(ReceivePreLevelLaunchEvent);
		EventManager.Connect<MovieLaunchEvent>(ReceiveMovieLaunchEvent);
		EventManager.Connect<LevelLaunchEvent>(ReceiveLevelLaunchEvent);
	}

	void ReceiveMainMenuStartEvent(MainMenuStartEvent data)
	{
		sessionHandler.Start(SessionHandler.Type.MainMenuSession);
	}
	
	void ReceivePreLevelLaunchEvent(PreLevelLaunchEvent data)
	{
		sessionHandler.Start(SessionHandler.Type.PreLevelSession);
	}
	
	void ReceiveMovieLaunchEvent(MovieLaunchEvent data)
	{
		sessionHandler.Start(SessionHandler.Type.MovieSession);
	}
	
	void ReceiveLevelLaunchEvent(LevelLaunchEvent data)
	{
		sessionHandler.Start(SessionHandler.Type.LevelSession);
	}
	
	void ReceiveAlienSpawnedEvent(AlienSpawnedEvent data)
	{
		// Skips both checks once both races have been seen.
		if (!sundroidSpawned || !brainSpawned)
		{
			Alien.Race race = data.alien.race;
			if (!sundroidSpawned && race == Alien.Race.Sundroid)
			{
				sundroidSpawned = true;
				EventManager.Send(new AchievementEvent("radiant_sir"));
				Encyclopedia.UnlockCardSilently("SunbotLeader");
			}

			if (!brainSpawned && race == Alien.Race.Brain)
			{
				brainSpawned = true;
				EventManager.Send(new AchievementEvent("looks_and_brains"));
				Encyclopedia.UnlockCardSilently("BrainLeader");
			}
		}
	}

	void OnApplicationQuit()
	{
		Debug.Log("Time played: " + Time.realtimeSinceStartup);
		Debug.Log("Time spent in-game: " + timeSpentInGame);
		Debug.Log("Levels completed: " + levelsCompleted);
		if (lastLevelPlayed)
		{
			Debug.Log("Last level played: " + lastLevelPlayed.levelFile);
		}
		
		// Marks the record as finished normally; files left by a crash or forced stop keep
		// finished_normally set to false.
		statistics.EndGameSession(Time.realtimeSinceStartup, timeSpentInGame, levelsCompleted);
		SaveToDisk();
	}

	/// <summary>
	/// PC only. Any IO or XML error is logged and swallowed, so a failed save never interrupts
	/// play.
	/// </summary>
	void SaveToDisk()
	{
		if (ComputerInfo.Instance.TargetPlatform() == ComputerInfo.ContentTargetPlatform.Pc)
		{
			try
			{
				System.IO.Directory.CreateDirectory(DataFolder());
				string filename = DataFile();
				
				FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write);
				statistics.Document.Save(stream);
				stream.Close();
			}
			catch (System.Exception exception)
			{
				Debug.Log(exception.Message);
			}
		}
	}

	void SendSavedStatistics()
	{
		if (ComputerInfo.Instance.TargetPlatform() == ComputerInfo.ContentTargetPlatform.Pc &&
		    File.Exists(DataFile()))
		{
			try
			{
				XmlDocument document = new XmlDocument();
				// With no resolver, loading the saved file does not fetch external entities or
				// DTDs.
				document.XmlResolver = null;

				// The stream is closed even when the load throws.
				using (FileStream stream = new FileStream(DataFile(), FileMode.Open, FileAccess.Read))
				{
					document.Load(stream);
				}
				
				// Runs only after a successful load; a missing or unreadable file means nothing is
				// sent.
				SubmitData(document);
			}
			catch (System.Exception exception)
			{
				Debug.Log(exception.Message);
			}
		}
	}

	/// <summary>
	/// Builds a made-up record with a restarted and a completed level and posts it through the same
	/// path as real data.
	/// </summary>
	void SubmitTest()
	{
		StatisticsData statistics = new StatisticsData(playerId, platform, gameVersion, "1");
		statistics.StartGameSession();
		statistics.StartLevelSession("test", 1, 2);
		statistics.EndLevelSession(LevelCompletionStatus.Restarted, 25.0234f, 20, 5);
		statistics.StartLevelSession("test", 1, 1);
		statistics.EndLevelSession(LevelCompletionStatus.Completed, 123.23432f, 520, 48);
		statistics.EndGameSession(345.13342f, 221.12332f, 1);
		
		SubmitData(statistics);
	}

	void SubmitData(StatisticsData statistics)
	{
		SubmitData(statistics.Document);
	}

	/// <summary>
	/// Writes the XML into memory, wraps it as statistics.xml in a zip archive and posts the bytes
	/// as form field upfile, asynchronously through a coroutine.
	/// </summary>
	void SubmitData(XmlDocument document)
	{
		MemoryStream documentStream = new MemoryStream();
		
		document.Save(documentStream);
		// Rewinds the stream so the zip entry reads the document from its start; without this the
		// entry would be empty.
		documentStream.Seek(0, SeekOrigin.Begin);
		
		MemoryStream zipStream = new MemoryStream();
		
		using (ZipFile zipFile = new ZipFile())
		{
			zipFile.AddEntry("statistics.xml", documentStream);
			zipFile.Save(zipStream);
		}
		
		// ToArray returns the written bytes whatever the current stream position.
		byte[] rawData = zipStream.ToArray();
		
		WWWForm form = new WWWForm();
		form.AddBinaryData("upfile", rawData);
		
		StartCoroutine(PostData(statisticsUrl, form));
	}

	/// <summary>
	/// Coroutine that waits for the POST and logs the result; the outcome is only logged and
	/// nothing is retried.
	/// </summary>
	IEnumerator PostData(string url, WWWForm form)
	{
		Debug.Log("Start submit");

		// Create download object
		WWW www = new WWW(url, form);
		
		// wait for download to complete
		yield return www;
		
		// handle errors
		if (www.error == null)
		{
			Debug.Log("Submit complete");
		}
		else
		{
			Debug.Log("Submit failed: " + www.error);
		}
	}

	/// <summary>
	/// Holds the XML tree of one run: a statistics root, one game_session under it, and one
	/// level_session per started level, with satellite counts collected per level in a dictionary.
	/// </summary>
	private class StatisticsData
	{
		private XmlDocument document;
		private XmlElement statistics;
		private XmlElement gameSession;
		private XmlElement levelSession;
		/// <summary>
		/// Recreated in StartLevelSession, so counts cover only the current level and stay readable
		/// until the next level starts.
		/// </summary>
		private Dictionary<string, SatelliteStatistics> satellites;
		
		public StatisticsData(ulong playerId, string platform, string gameVersion, string dataVersion)
		{
			document = new XmlDocument();
			
			XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", "utf-8", null);
			document.InsertBefore(declaration, document.DocumentElement);
			
			statistics = document.CreateElement("statistics");
			statistics.SetAttribute("player_id", playerId.ToString());
			statistics.SetAttribute("platform", platform);
			statistics.SetAttribute("version", gameVersion);
			statistics.SetAttribute("data_version", dataVersion);
			// Round-trip "o" format gives an ISO 8601 UTC timestamp.
			statistics.SetAttribute("date", System.DateTime.UtcNow.ToString("o"));
			// Stays false until EndGameSession runs.
			statistics.SetAttribute("finished_normally", "false");
			document.AppendChild(statistics);
		}

		public XmlDocument Document
		{
			get
			{
				return document;
			}
		}
		
		// Session events
		
		public void StartGameSession()
		{
			gameSession = document.CreateElement("game_session");
			statistics.AppendChild(gameSession);
			FlurryBinding.logEvent("game_session", true);
		}
		
		public void EndGameSession(float totalTime, float inGameTime, int levelsCompleted)
		{
			gameSession.SetAttribute("total_time", totalTime.ToString());
			// Menu time is whatever was not spent in levels: 345.13 total minus 221.12 in-game
			// gives about 124.01.
			gameSession.SetAttribute("menu_time", (totalTime - inGameTime).ToString());
			gameSession.SetAttribute("in_game_time", inGameTime.ToString());
			gameSession.SetAttribute("levels_completed", levelsCompleted.ToString());
			statistics.SetAttribute("finished_normally", "true");
			// Replaces the data_version passed to the constructor with the current one.
			statistics.SetAttribute("data_version", VersionManager.GetDataVersion().ToString());
			
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters["total_time"] = totalTime.ToString();
			parameters["menu_time"] = (totalTime - inGameTime).ToString();
			parameters["in_game_time"] = inGameTime.ToString();
			parameters["levels_completed"] = levelsCompleted.ToString();
			FlurryBinding.endTimedEvent("game_session", parameters);
		}

		public void StartLevelSession(string levelName, int levelNumber, int difficulty)
		{
			// Paired with the decrement in EndLevelSession; any value other than 1 at that point
			// means unbalanced start and end calls.
			levelStartCount++;
			satellites = new Dictionary<string, SatelliteStatistics>();
			levelSession = document.CreateElement("level_session");
			// The start time is seconds since the application started, not a wall-clock time.
			levelSession.SetAttribute("start_time", Time.realtimeSinceStartup.ToString());
			levelSession.SetAttribute("level_name", levelName);
			levelSession.SetAttribute("level_number", levelNumber.ToString());
			levelSession.SetAttribute("difficulty", difficulty.ToString());
			gameSession.AppendChild(levelSession);
			
			FlurryBinding.logEvent("level_session", true);
			GameProgress.SetAutoSave(false);
		}
		
		public void EndLevelSession(LevelCompletionStatus status, float playTime, int remainingMoney, int research)
		{
			if (levelStartCount != 1)
			{
				// Only a warning: the stale or current levelSession is still written.
				Debug.LogWarning("StatisticsCollector: Invalid end level event: " + levelStartCount);
			}
			levelStartCount--;
			
			switch (status)
			{
			case LevelCompletionStatus.Completed:
				levelSession.SetAttribute("status", "completed");
				break;
			case LevelCompletionStatus.Failed:
				levelSession.SetAttribute("status", "failed");
				break;
			case LevelCompletionStatus.Restarted:
				levelSession.SetAttribute("status", "restarted");
				break;
			case LevelCompletionStatus.QuitToMenu:
				levelSession.SetAttribute("status", "quit_to_menu");
				break;
			}
			
			levelSession.SetAttribute("play_time", playTime.ToString());
			levelSession.SetAttribute("remaining_money", remainingMoney.ToString());
			levelSession.SetAttribute("research_points", research.ToString());

			// Each satellite kind becomes a child element of the level session and is also sent as
			// its own analytics event with the same values.
			foreach(KeyValuePair<string, SatelliteStatistics> entry in satellites)
			{
				XmlElement satellite = document.CreateElement("satellite");
				satellite.SetAttribute("name", entry.Key);
				satellite.SetAttribute("built", entry.Value.built.ToString());
				satellite.SetAttribute("sold", entry.Value.sold.ToString());
				satellite.SetAttribute("repaired", entry.Value.repaired.ToString());
				// upgraded[0] counts upgrades from level 1 and upgraded[1] upgrades from level 2.
				satellite.SetAttribute("upgraded_1", entry.Value.upgraded[0].ToString());
				satellite.SetAttribute("upgraded_2", entry.Value.upgraded[1].ToString());
				satellite.SetAttribute("destroyed", entry.Value.destroyed.ToString());
				levelSession.AppendChild(satellite);
				
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters["name"] = satellite.GetAttribute("name");
				parameters["built"] = satellite.GetAttribute("built");
				parameters["sold"] = satellite.GetAttribute("sold");
				parameters["repaired"] = satellite.GetAttribute("repaired");
				parameters["upgraded_1"] = satellite.GetAttribute("upgraded_1");
				parameters["upgraded_2"] = satellite.GetAttribute("upgraded_2");
				parameters["destroyed"] = satellite.GetAttribute("destroyed");
				FlurryBinding.logEventWithParameters("satellite", parameters, false);
			}

			// Values are read back from the XML attributes so the analytics event matches the
			// saved record exactly.
			Dictionary<string, string> levelParameters = new Dictionary<string, string>();
			levelParameters["start_time"] = levelSession.GetAttribute("start_time");
			levelParameters["level_name"] = levelSession.GetAttribute("level_name");
			levelParameters["level_number"] = levelSession.GetAttribute("level_number");
			levelParameters["difficulty"] = levelSession.GetAttribute("difficulty");
			levelParameters["status"] = levelSession.GetAttribute("status");
			levelParameters["play_time"] = levelSession.GetAttribute("play_time");
			levelParameters["remaining_money"] = levelSession.GetAttribute("remaining_money");
			levelParameters["research_points"] = levelSession.GetAttribute("research_points");
			FlurryBinding.endTimedEvent("level_session", levelParameters);
		}
		
		// State events
		
		public void AddSatelliteBuilt(string name)
		{
			AddSatellite(name);
			satellites[name].built++;
		}
		
		public void AddSatelliteSold(string name)
		{
			AddSatellite(name);
			satellites[name].sold++;
		}
		
		public void AddSatelliteRepaired(string name)
		{
			AddSatellite(name);
			satellites[name].repaired++;
		}
		
		public void AddSatelliteUpgraded(string name, int fromLevel)
		{
			// Only levels 1 and 2 are valid, matching the two-slot array; fromLevel 3 would index
			// outside it.
			AssertUtility.Check(fromLevel >= 1 && fromLevel < 3, "AddSatelliteUpgraded: invalid level " + fromLevel);
			
			AddSatellite(name);
			// Example: fromLevel 2 increments upgraded[1], saved as upgraded_2.
			satellites[name].upgraded[fromLevel-1]++;
		}
		
		public void AddSatelliteDestroyed(string name)
		{
			AddSatellite(name);
			satellites[name].destroyed++;
		}
		
		/// <summary>
		/// Counts kinds built at least once; kinds only sold, repaired or destroyed do not count.
		/// </summary>
		public int SatelliteTypesUsed()
		{
			int typesUsed = 0;
			
			foreach(KeyValuePair<string, SatelliteStatistics> entry in satellites)
			{
				if (entry.Value.built > 0)
				{
					typesUsed++;
				}
			}
			
			return typesUsed;
		}
		
		// Private methods
		
		private void AddSatellite(string name)
		{
			// make sure we have satellite in dictionary
			if (!satellites.ContainsKey(name))
			{
				// Creates zeroed counters on first use so the Add methods can increment without
				// checking.
				satellites[name] = new SatelliteStatistics();
			}
		}
		
		// Private types
		
		private class SatelliteStatistics
		{
			public int built;
			public int sold;
			public int repaired;
			public int[] upgraded = new int[2];
			public int destroyed;
		}
		
		private int levelStartCount;
		
	}
	
	/// <summary>
	/// Per-level figures shown to the player; a new instance is made for each level.
	/// </summary>
	public class LevelStatistics
	{
		public int satellitesLost;
		public int enemiesDestroyed;
		public float creditsGenerated;
		public float creditsLeft;
		public float researchGenerated;
		public float habitatHealth;
		
		public int medalsEarned;
		public float moneySpent;
		public int score;
		public int highscore;
		
		public bool blastCannonBuilt;
		public bool repairStationBuilt;
	}
	
	/// <summary>
	/// Keeps one analytics timed event open for the current screen, except levels, whose event is
	/// opened and closed by StatisticsData.
	/// </summary>
	private class SessionHandler
	{
		private Type currentSession;
		
		public enum Type
		{
			None,
			MainMenuSession,
			PreLevelSession,
			MovieSession,
			LevelSession
		}
		
		public void Start(Type sessionType)
		{
			// Starting the same type again does nothing, so repeated events do not reopen the
			// timed event.
			if (sessionType != currentSession)
			{
				// Example: going from main menu to level ends main_menu_session and opens nothing;
				// going from level back to menu ends nothing and opens main_menu_session.
				if ((currentSession != Type.None) && (currentSession != Type.LevelSession))
				{
					// Do not close level session event, it is ended as timed event from elsewhere
					FlurryBinding.endTimedEvent(EventName(currentSession));
				}
				
				if (sessionType != Type.LevelSession)
				{
					// Start all but level session, as it is sent as timed event from elsewhere
					FlurryBinding.logEvent(EventName(sessionType), true);
				}
				
				currentSession = sessionType;
			}
		}

		private string EventName(Type type)
		{
			switch (type)
			{
			case Type.MainMenuSession:
				return "main_menu_session";
			case Type.PreLevelSession:
				return "pre_level_session";
			case Type.MovieSession:
				return "movie_session";
			// Reached only by None or LevelSession, which the guards in Start never pass here.
			default:
				return "undefined";
			}
		}
	}
}
