using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelCycle : MonoBehaviour
{
	public const string StoryNodeName = "Story";
	public const string ChallengeNodeName = "Challenges";
	private const string LastStoryLevelKey = "LastStoryLevel";
	private const string LastChallengeLevelKey = "LastChallengeLevel";

	/** This will be initiated before each level. */
	public String preLevelName;

	/** This will be initiated after each level. */
	public String postLevelName;


	private List<LevelParameters> storyLevels = new List<LevelParameters>();
	private List<LevelGroup> levelGroups = new List<LevelGroup>();
	private Dictionary<string, List<LevelParameters>> challenges = new Dictionary<string, List<LevelParameters>>();

	private LevelParameters currentLevel = null;
	private LevelParameters currentStoryLevel = null;
	private LevelParameters currentChallengeLevel = null;
	private Satellite[] selectedSatellites = new Satellite[0];
	private LevelSession activeLevelSession = new LevelSession();
	private DifficultyManager difficultyManager = new DifficultyManager();
	private List<LevelParameters> challengeLevels = new List<LevelParameters>();
	private string activeCutsceneName = String.Empty;
	private bool loadPrelevelAfterCutscene = false;

	private static LevelCycle instance = null;
	/** Singleton instance of LevelCycle */
	public static LevelCycle Instance
	{
		get
		{
			// A destroyed Unity object also tests false here, so the error fires after teardown as
			// well as before Awake.
			if (!instance)
			{
				AssertUtility.Error("LevelCycle instance is not valid. LevelCycle is probably missing from the scene.");
			}
			return instance;
		}
	}

	/** 
	 * Returns true if the singleton instance is valid.
	 * If object is undestroyed and has correct name, return true, else false.
	 */
	public static bool IsValid()
	{
		if (instance)
		{
			// The name check also rejects an instance whose GameObject was renamed.
			if (instance.name == "LevelCycle")
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		return false;
	}

	/** Get difficulty manager */
	public DifficultyManager Difficulty
	{
		get { return difficultyManager; }
	}

	/** Get level session (current game progress) */
	public LevelSession ActiveLevelSession
	{
		get { return activeLevelSession; }
	}

	/** Get/set selected satellites for level session */
	public Satellite[] SelectedSatellites
	{
		get { return selectedSatellites; }
		set { selectedSatellites = value; }
	}

	/** Get/set current level */
	public LevelParameters CurrentLevel
	{
		get { return currentLevel; }
		set
		{
			currentLevel = value;
			
			// Keep track of whether we are in story or challenge mode by setting the corresponding field.
			if (currentLevel)
			{
				if (currentLevel.IsStoryLevel())
					currentStoryLevel = currentLevel;
				else if (currentLevel.IsChallenge())
					currentChallengeLevel = currentLevel;
			}
		}
	}

	/** Gets the current story level */
	public LevelParameters CurrentStoryLevel
	{
		get { return currentStoryLevel; }
	}

	/** Gets the current challenge level */
	public LevelParameters CurrentChallengeLevel
	{
		get { return currentChallengeLevel; }
	}

	/** Get level number within the current mode */
	public int CurrentLevelNumber
	{
		get
		{
			if (currentLevel)
			{
				if (currentLevel.IsStoryLevel())
					return storyLevels.IndexOf(currentLevel) + 1;
				else
					return challengeLevels.IndexOf(currentLevel) + 1;
			}
			return 0;
		}
	}

	/** Get current cutscene name */
	public String ActiveCutsceneName
	{
		get { return activeCutsceneName; }
	}

	public bool LoadPrelevelAfterCutscene
	{
		get { return loadPrelevelAfterCutscene; }
	}

	/** Return all story levels */
	public LevelParameters[] StoryLevels
	{
		get { return storyLevels.ToArray(); }
	}

	/** Get all challenge levels */
	public LevelParameters[] ChallengeLevels
	{
		get { return challengeLevels.ToArray(); }
	}

	/** Return all level groups (arcs) */
	public LevelGroup[] LevelGroups
	{
		get { return levelGroups.ToArray(); }
	}

	/** Called on startup */
	private void Awake()
	{
		// Do not kill the instance over level loads.
		DontDestroyOnLoad(this);

		if (instance != null)
		{
			AssertUtility.Warning("You can have only one LevelCycle in the scene! Destroying this instance");
			Destroy(gameObject);
			return;
		}
		instance = this;

		// Groups must be sorted and story levels filled before challenges, and both before loading
		// saved progress, which indexes these lists.
		InitializeLevelGroups();
		InitializeChallenges();
		AssertUtility.Check(storyLevels.Count > 0, "LevelCycle: Story mode contains no levels.");
		AssertUtility.Check(challenges.Count > 0, "LevelCycle: Challenge mode contains no levels.");

		// If we are in editor, load the level set in the Unity editor.
		if (Application.isEditor)
		{
			// In the editor, a scene opened directly selects its matching level so play can start
			// mid-game.
			LevelParameters editorLevel = FindLevelByFile(Application.loadedLevelName);

			if (editorLevel)
			{
				CurrentLevel = editorLevel;
			}
			else
			{
				// No level was found, load last saved level.
				LoadLastLevel();
			}
		}
		else
		{
			// Not in editor so load last saved level.
			LoadLastLevel();
		}
	}

	/**
	 * Loads the most recently played level to the gameplay state from saved data.
	 */
	private void LoadLastLevel()
	{
		// Setting storyLevels[0] first also sets currentStoryLevel; a saved story level then becomes
		// the current level, and a saved challenge sets only its mode field.
		CurrentLevel = storyLevels[0];

		int lastStoryLevel = GameProgress.GetInt(LastStoryLevelKey, 0);
		// Saved numbers are 1-based, where 0 means none saved; out-of-range values, such as after
		// levels are removed, are ignored.
		if (lastStoryLevel > 0 && lastStoryLevel - 1 < storyLevels.Count)
		{
			CurrentLevel = storyLevels[lastStoryLevel - 1];
		}

		int lastChallengeLevel = GameProgress.GetInt(LastChallengeLevelKey, 0);
		if (lastChallengeLevel > 0 && lastChallengeLevel - 1 < challengeLevels.Count)
		{
			currentChallengeLevel = challengeLevels[lastChallengeLevel - 1];
		}
	}

	/**
	 * Called when the app is closed or suspended.
	 */
	private void OnDisable()
	{
		// Saves the current story player progress level
		int currentStoryLevelNumber = 0;
		// Progress is saved as a 1-based position. A level not in its list saves 0, which
		// LoadLastLevel treats as no saved level.
		if (CurrentStoryLevel != null)
		{
			currentStoryLevelNumber = storyLevels.IndexOf(CurrentStoryLevel) + 1;
			GameProgress.SetInt(LastStoryLevelKey, currentStoryLevelNumber);
		}

		// Saves the current challegen player progress level
		int currentChallengeLevelNumber = 0;
		if (CurrentChallengeLevel != null)
		{
			currentChallengeLevelNumber = challengeLevels.IndexOf(CurrentChallengeLevel) + 1;
			GameProgress.SetInt(LastChallengeLevelKey, currentChallengeLevelNumber);
		}
	}

	private void Start()
	{

		// Unlock first level.
		storyLevels[0].Unlock();

		Debug.Log("LevelCycle Instantiated, current level node: " + TransformUtility.ComposeFullName(currentLevel.gameObject));
		Debug.Log("Level file: " + currentLevel.levelFile);

		int numberOfMedals = 0;
		foreach (LevelParameters level in storyLevels)
		{
			// Upgrade points equal the count of Easy Scientist medals across story levels,
			// excluding the level with id "21"; the stored value is rewritten only when it
			// differs.
			if (level.NumberId() != "21" && level.HasMedal(DifficultyManager.DifficultyLevel.Easy, MedalManager.Medals.Scientist))
			{
				++numberOfMedals;
			}
		}

		int currentMedalCount = GameProgress.GetInt(LevelSession.UpgradePointKey);
		if (currentMedalCount != numberOfMedals)
		{
			GameProgress.SetInt(LevelSession.UpgradePointKey, numberOfMedals);
			GameObject scores = GameObject.Find("PersistentScores");
			if (scores)
			{
				PersistentScoreTexts persistentScores = scores.GetComponent<PersistentScoreTexts>();
				if (persistentScores)
				{
					persistentScores.UpdateText();
				}
			}
		}
	}

	/** Return the name of the level group to which this level belongs */
	private string GetLevelGroupName(LevelParameters level)
	{
		// The level must sit two levels below its group: Group/Story|Challenges/Level. Any other
		// nesting gives the wrong group name.
		return level.transform.parent.parent.name;
	}

	/** 
	 * Initiailize level group list.
	 */
	private void InitializeLevelGroups()
	{
		TransformUtility.IterateChildren(gameObject, delegate (GameObject gameObjectIter)
		{
			LevelGroup levelGroup = gameObjectIter.GetComponent<LevelGroup>();
			if (levelGroup)
			{
				levelGroups.Add(levelGroup);
			}
		}, false);

		// Sort by group name.
		levelGroups.Sort(delegate (LevelGroup lp1, LevelGroup lp2)
		{
			return lp1.name.CompareTo(lp2.name);
		});

		foreach (LevelGroup levelGroup in levelGroups)
		{
			AddStoryLevel(levelGroup);
		}
	}

	/** 
	 * Find LevelParameters under "Story" child and add to story level list. 
	 */
	private void AddStoryLevel(LevelGroup levelGroup)
	{
		// GameObject.Find with a path finds the first object named as the group, so group names
		// must be unique in the scene.
		GameObject storyNode = GameObject.Find(levelGroup.name + "/" + StoryNodeName);
		AssertUtility.IsValid(storyNode, gameObject, "storyNode");

		LevelParameters storyLevel = storyNode.GetComponentInChildren<LevelParameters>();
		AssertUtility.IsValid(storyLevel, gameObject, "storyLevel");

		storyLevels.Add(storyLevel);
	}

	/** 
	 * Fill level parameters to challenge mode 
	 */
	private void InitializeChallenges()
	{
		TransformUtility.IterateChildren(gameObject, delegate (GameObject gameObjectIter)
		{
			LevelParameters level = gameObjectIter.GetComponent<LevelParameters>();
			if (level)
			{
				string levelGroupName = GetLevelGroupName(level);
				// Only levels whose direct parent is named "Challenges" count; story levels are
				// skipped here.
				if (level.gameObject.transform.parent.name == ChallengeNodeName)
				{
					if (!challenges.ContainsKey(levelGroupName))
					{
						challenges.Add(levelGroupName, new List<LevelParameters>());
					}
					challenges[levelGroupName].Add(level);
				}
			}
		}, true);

		InitializeChallengeList();
	}

	/**
	 * Is current level the last level?
	 */
	public bool IsLastLevel()
	{
		int position = storyLevels.IndexOf(currentLevel) + 1;

		// A current level not in the story list gives position 0, so this returns true only when
		// the story list is empty.
		return (position >= storyLevels.Count);
	}

	/**
	 * Get the next level in the current mode that we are in.
	 */
	public LevelParameters NextLevel()
	{
		// After the last level in either mode, the first level is returned, so callers never get
		// null.
		if(currentLevel.IsChallenge())
		{
			int challengePosition = challengeLevels.IndexOf(currentLevel) + 1;
			if (challengePosition < challengeLevels.Count)
			{
				return challengeLevels[challengePosition];
			}
			else
			{ 
				Debug.Log("CHALLENGES COMPLETED");
				return challengeLevels[0];
			}
		}
		else
		{
			int storyPosition = storyLevels.IndexOf(currentLevel) + 1;
			if (storyPosition < storyLevels.Count)
			{
				return storyLevels[storyPosition];
			}
			Debug.Log("GAME COMPLETED");
			return storyLevels[0];
		}		
	}

	/**
	 * Mark current level as passed and unlock next level if in story mode.
	 */
	public void MarkCurrentLevelPassed()
	{
		currentLevel.MarkPassed();

		// Unlock next level.
		if (ActiveLevelSession.CurrentGameMode == LevelSession.GameMode.Story)
			NextLevel().Unlock();
	}

	/**
	 * Set all the challenges of the story level as open.
	 */
	public bool UnlockLevelChallenges(LevelParameters storyLevel)
	{
		LevelParameters[] challengeLevels = GetLevelChallenges(storyLevel);

		bool unlockChanged = false;

		foreach (LevelParameters challengeLevel in challengeLevels)
		{
			if (!challengeLevel.IsOpen())
			{
				Debug.Log("Unlocking challenge: " + challengeLevel.name);
				challengeLevel.Unlock();
				unlockChanged = true;
			}
		}

		return unlockChanged;
	}

	/**
	 * Go to current level.
	 */
	public void GoToCurrentLevel()
	{
		GoToLevel(currentLevel);
	}

	/**
	 * Starts the arcade level
	 */
	public void StartArcade()
	{
		LevelParameters arcadeLevel = FindLevelByFile("Arcade");
		Debug.Log("arcade level");
		Debug.Log("arcade level name " + arcadeLevel);
		CurrentLevel = arcadeLevel;
		LaunchLevel();
	}
		
	/** Go to given level. Updates current level. */
	public void GoToLevel(LevelParameters level)
	{
		CurrentLevel = level;

		// Clear satellite selection.
		selectedSatellites = new Satellite[0];

		Debug.Log("Loading PreLevel for: " + currentLevel.name);

		EventManager.Send(new PreLevelLaunchEvent());
		Loader.Instance.LoadLevel(preLevelName);
	}

	/**
	 * Skips to the next level and launches it.
	 */
	public void SkipToNextLevel()
	{
		GoToLevel(NextLevel());
	}

	// Restart currently loaded level
	public void RestartLevel()
	{
		StatisticsCollector.Instance.LevelRestarted();
		EventManager.Send(new LevelLaunchEvent());
		Loader.Instance.LoadLevel(Application.loadedLevelName);
	}

	// Tell the menu music and statistics that the main menu has started.
	private void OnLevelWasLoaded()
	{
		if (Application.loadedLevelName == "MainMenu")
			EventManager.Send(new MainMenuStartEvent());
	}

	// Return to main menu.
	public void ReturnToMainMenu()
	{
		StatisticsCollector.Instance.LevelQuitToMenu();
		EventManager.Send(new LevelEndEvent(false));
		EventManager.Send(new MainMenuLaunchEvent());
		Loader.Instance.LoadLevel("MainMenu");
	}

	/** Get array of all challenges in the same level group as the given level */
	public LevelParameters[] GetLevelChallenges(LevelParameters level)
	{
		// This throws KeyNotFoundException if the level's group has no challenges, before the
		// assert can report it.
		LevelParameters[] challengeLevels = challenges[GetLevelGroupName(level)].ToArray();
		AssertUtility.Check(challengeLevels.Length > 0, "Level: " + level.name + " does not contain any challenges.", gameObject);
		return challengeLevels;
	}

	/**
	* Get array of all challenges in the level group
	*/
	public LevelParameters[] GetLevelChallenges(LevelGroup levelGroup)
	{
		LevelParameters[] challengeLevels = challenges[levelGroup.name].ToArray();
		AssertUtility.Check(challengeLevels.Length > 0, "Level group: " + levelGroup.name + " does not contain any challenges.", gameObject);
		return challengeLevels;
	}

	/**
	 * Finishes the level and loads the post level.
	 */
	public void GoToPostLevel(bool levelPassed)
	{
		if (levelPassed)
		{
			StatisticsCollector.Instance.LevelCompleted();
			Debug.Log("Victory! Level passed.");
		}
		else
		{
			StatisticsCollector.Instance.LevelFailed();
			Debug.Log("Failure! Level was not passed.");
		}

		// Send level ended event
		EventManager.Send(new LevelEndEvent(levelPassed));

		Loader.Instance.LoadLevelBackground(postLevelName);
	}

	public bool IsNextLevelOpen()
	{
		if (NextLevel().LevelCompletionState == LevelParameters.LevelCompletionStates.Locked)
			return false;
		else
			return true;
	}

	public void AdvanceFromPostLevel()
	{
		// Clear satellite selection between levels so that they disappear.
		if (currentLevel.CutsceneOut != string.Empty)
		{
			selectedSatellites = new Satellite[0];

			Debug.Log("Loading to cutscene: " + currentLevel.CutsceneOut);
			activeCutsceneName = currentLevel.CutsceneOut;
			// Satellites are cleared here only on the cutscene path; without a cutscene GoToLevel
			// clears them.
			CurrentLevel = NextLevel();

			loadPrelevelAfterCutscene = true;
			// Load cutscene.
			GoToCutscene();
		}
		else
		{
			CurrentLevel = NextLevel();
			GoToCurrentLevel();
		}
	}

	/**
	 * Opens a level, starts loading the level.
	 */
	public void LaunchLevel()
	{

		Debug.Log("Loading from level cycle item: " + TransformUtility.ComposeFullName(currentLevel.gameObject)
								+ "    Level file: " + currentLevel.levelFile);

		// Entry cutscenes set loadPrelevelAfterCutscene to false because the prelevel has already
		// run.
		if (currentLevel.CutsceneIn != String.Empty)
		{
			Debug.Log("Loading to cutscene: " + currentLevel.CutsceneIn);
			activeCutsceneName = currentLevel.CutsceneIn;
			loadPrelevelAfterCutscene = false;
			GoToCutscene();
		}
		else
		{
			EventManager.Send(new LevelLaunchEvent());
			Loader.Instance.LoadLevel(currentLevel.levelFile);
		}
	}

	public LevelParameters FindLevelByName(String levelName)
	{
		foreach (LevelParameters level in this.GetComponentsInChildren<LevelParameters>())
		{
			if (level.name == levelName)
				return level;
		}

		AssertUtility.Error("FindLevelByName: level was not found with name: " + levelName);
		// This returns null after reporting, so callers must handle a missing level.
		return null;
	}

	public LevelParameters FindLevelByFile(String levelFile)
	{
		foreach (LevelParameters level in this.GetComponentsInChildren<LevelParameters>())
		{
			if (level.levelFile == levelFile)
				return level;
		}

		return null;
	}

	private void GoToCutscene()
	{
		EventManager.Send(new MovieLaunchEvent());

		if (ComputerInfo.Instance.RunningOnMobile())
		{
			Loader.Instance.LoadLevel("CutscenePlayerIos");
		}
		else
		{
			Loader.Instance.LoadLevel("CutscenePlayer");
		}
	}

	private void InitializeChallengeList()
	{
		// The list is replaced and rebuilt; each call sorts every challenge by object name, across
		// all groups.
		challengeLevels.Clear();
		challengeLevels = new List<LevelParameters>();
		foreach (KeyValuePair<string, List<LevelParameters>> challengeGroup in challenges)
		{
			challengeLevels.AddRange(challengeGroup.Value);
		}

		// Sort by level name (arc).
		challengeLevels.Sort(delegate (LevelParameters lp1, LevelParameters lp2)
		{
			return lp1.name.CompareTo(lp2.name);
		});
	}
}
