/*
 * Describes one selectable level placed in the scene hierarchy. Awake finds the owning LevelGroup
 * two levels up and builds localisation IDs for the header and description. It then restores the
 * completion state and earned medals from GameProgress. Every persisted key starts with PackedKey,
 * which is built from the group and level object names plus a mode letter, so renaming either
 * object detaches it from its saved progress. Medals are kept in one list per difficulty and each
 * is written as its own key. MarkPassed and Unlock change and persist the completion state, and
 * MarkPassed also asks the active LevelSession to open challenges or grant an upgrade point.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class LevelParameters : MonoBehaviour
{
    private const string ResearchTargetKey = "ResTgt";
    /// <summary>
    /// Separators placed before the difficulty name and the medal name in the keys that
    /// LevelMedalKey builds.
    /// </summary>
    private const string DifficultyIdentifier = "d:";
    private const string MedalIdentifier = "m:";

    public string levelFile = string.Empty;
    public GameObject levelListItem;
    public GameObject lockedLevelListItem;
    /// <summary>
    /// Read by LevelSession.NewSession as the starting money of a run.
    /// </summary>
    public int availableMoney = 100;
    public int AvailableBuildBaySlots = 4;
    public Satellite[] AvailableSatellites;

	/// <summary>
	/// Number of research points that LevelSession treats as full research progress; reaching it
	/// during a run lets MarkPassed grant an upgrade point.
	/// </summary>
	[SerializeField]
	private int researchPointTarget = 100;

    /// <summary>
    /// Credits that must be generated in a run, as counted by StatisticsCollector, for MarkPassed
    /// to open challenges; LevelSession also uses it as the target of its money progress.
    /// </summary>
    [SerializeField]
    private int medalMoneyTarget = 1000;

    [SerializeField]
    private string cutsceneIn = string.Empty;

    [SerializeField]
    private string cutsceneOut = string.Empty;

    [SerializeField]
    private int maxAvailableUpgrades = 5;

    [SerializeField]
    private string[] encyclopediaEntriesSilentOpen = new string[0];

    public int MaxAvailableUpgrades { get { return maxAvailableUpgrades; } }
    public int MedalMoneyTarget { get { return medalMoneyTarget; } }
    public int ResearchPointTarget { get { return researchPointTarget; } }
    public string[] EncyclopediaEntriesSilentOpen { get { return encyclopediaEntriesSilentOpen; } }

    /// <summary>
    /// These numeric values are what GameProgress stores under PackedKey, so changing them alters
    /// how existing saves are read back.
    /// </summary>
    public enum LevelCompletionStates
    {
        OpenNotPassed = 0,
        Passed = 1,
        Locked = 3
    }

    /// <summary>
    /// Starts as Locked and is replaced by LoadState during Awake.
    /// </summary>
    private LevelCompletionStates levelCompletionState = LevelCompletionStates.Locked;
    public LevelCompletionStates LevelCompletionState { get { return levelCompletionState; } set { levelCompletionState = value; } }

	private string levelDescriptionId = string.Empty;
	public string LevelDescriptionId { get { return levelDescriptionId; } }

	private string levelHeaderId = string.Empty;
	public string LevelHeaderId { get { return levelHeaderId; } }

    private LevelGroup parentGroup = null;
    public LevelGroup ParentGroup { get { return parentGroup; } }

    public string CutsceneIn { get { return cutsceneIn; } }
    public string CutsceneOut { get { return cutsceneOut; } }

    /// <summary>
    /// Medals earned at each difficulty, filled from saved keys by LoadMedals and extended by
    /// GiveMedal; GetMedalsByDifficulty picks the right list.
    /// </summary>
    private List<MedalManager.Medals> easyMedals = new List<MedalManager.Medals>();
    private List<MedalManager.Medals> moderateMedals = new List<MedalManager.Medals>();
    private List<MedalManager.Medals> hardMedals = new List<MedalManager.Medals>();
    private List<MedalManager.Medals> brutalMedals = new List<MedalManager.Medals>();

    void Awake()
    {
        // The direct parent is the mode node, whose name decides IsArcade and IsChallenge, and
        // that node's parent carries the LevelGroup.
        parentGroup = this.transform.parent.parent.GetComponent<LevelGroup>();
        AssertUtility.IsValid(parentGroup, gameObject, "parentGroup");

        if (!IsChallenge())
        {
            // The group's name reduced to its digits becomes the chapter number, and it throws if
            // the remaining text is not a number. Because Convert.ToInt32 drops leading zeros,
            // digits "01" give "story_level_selection_chapter_1".
            int groupId = System.Convert.ToInt32(StringUtility.RemoveAlphabets(parentGroup.name));
            levelHeaderId = "story_level_selection_chapter_" + groupId.ToString();
            levelDescriptionId = "story_level_selection_chapter_" + groupId.ToString() + "_description";
        }
        else
        {
            levelHeaderId = "challenge_selection_challenge";
            // Challenge descriptions use the level's own number from NumberId instead of the
            // chapter number.
            levelDescriptionId = "challenge_chapter_" + NumberId() + "_description";
        }

        // Must run after parentGroup is set, because PackedKey reads ParentGroup.name.
        LoadState();
    }

	public string PackedKey()
	{
		// Parentheses in either name are removed from "group.level" before the letters are.
		string packedKey = Regex.Replace(ParentGroup.name + "." + this.name, @"\(|\)", string.Empty);
		
		// Remove all letters and only have numbers and dots.
		packedKey = StringUtility.RemoveAlphabets(packedKey);
		
		// Mark what level mode this is - challenge, arcade or story
		if (IsChallenge())
			packedKey += "c";
		else if (IsArcade())
			packedKey += "a";
		else
			packedKey += "s";

        return packedKey;
	}

    /// <summary>
    /// Awarding a medal at one difficulty also awards it at every lower one, relying on the enum
    /// order Easy &lt; Moderate &lt; Hard &lt; Brutal. For Hard, the Easy, Moderate and Hard lists
    /// and keys all receive it. A value below Easy stores nothing, but the medal is still reported
    /// to StatisticsCollector. The lists are appended to without checking for an existing entry.
    /// </summary>
    public void GiveMedal(DifficultyManager.DifficultyLevel difficulty, MedalManager.Medals medal)
    {
        if (difficulty >= DifficultyManager.DifficultyLevel.Brutal)
        {
            easyMedals.Add(medal);
            moderateMedals.Add(medal);
            hardMedals.Add(medal);
            brutalMedals.Add(medal);

            SaveMedal(DifficultyManager.DifficultyLevel.Easy, medal);
            SaveMedal(DifficultyManager.DifficultyLevel.Moderate, medal);
            SaveMedal(DifficultyManager.DifficultyLevel.Hard, medal);
            SaveMedal(DifficultyManager.DifficultyLevel.Brutal, medal);
        }
        else if (difficulty >= DifficultyManager.DifficultyLevel.Hard)
        {
            easyMedals.Add(medal);
            moderateMedals.Add(medal);
            hardMedals.Add(medal);

            SaveMedal(DifficultyManager.DifficultyLevel.Easy, medal);
            SaveMedal(DifficultyManager.DifficultyLevel.Moderate, medal);
            SaveMedal(DifficultyManager.DifficultyLevel.Hard, medal);
        }
        else if (difficulty >= DifficultyManager.DifficultyLevel.Moderate)
        {
            easyMedals.Add(medal);
            moderateMedals.Add(medal);

            SaveMedal(DifficultyManager.DifficultyLevel.Easy, medal);
            SaveMedal(DifficultyManager.DifficultyLevel.Moderate, medal);
        }
        else if (difficulty >= DifficultyManager.DifficultyLevel.Easy)
        {
            easyMedals.Add(medal);

            SaveMedal(DifficultyManager.DifficultyLevel.Easy, medal);
        }

        StatisticsCollector.Instance.MedalEarned(medal);
    }

    /// <summary>
    /// An invalid difficulty makes GetMedalsByDifficulty report an error and return an empty list,
    /// so the answer is false.
    /// </summary>
    public bool HasMedal(DifficultyManager.DifficultyLevel difficulty, MedalManager.Medals medal)
    {
        List<MedalManager.Medals> medals = GetMedalsByDifficulty(difficulty);
        if (medals.Contains(medal)) return true;
        return false;
    }

	public bool IsStoryLevel()
	{
        return !IsArcade() && !IsChallenge();
    }

    /// <summary>
    /// The mode is decided only by the name of the direct parent object; a level under neither the
    /// "ArcadeLevel" node nor the challenge node counts as a story level.
    /// </summary>
    public bool IsArcade()
    {
        if (this.gameObject.transform.parent.name == "ArcadeLevel")
            return true;
        return false;
    }

    public bool IsChallenge()
    {
        if (this.gameObject.transform.parent.name == LevelCycle.ChallengeNodeName)
            return true;
        return false;
    }

    /// <summary>
    /// Because GiveMedal adds every medal to the Easy list, a Scientist medal earned at any
    /// difficulty makes this true.
    /// </summary>
    public bool HasUpgradeTokenAlready()
    {
		return HasMedal(DifficultyManager.DifficultyLevel.Easy, MedalManager.Medals.Scientist);
    }

    /// <summary>
    /// As with the upgrade token, an Investor medal earned at any difficulty counts, since it
    /// always reaches the Easy list.
    /// </summary>
    public bool IsChallengeOpen()
    {
        return HasMedal(DifficultyManager.DifficultyLevel.Easy, MedalManager.Medals.Investor);
    }

    /// <summary>
    /// Only the key's presence matters when loading, so the stored 1 is just a marker.
    /// </summary>
    void SaveMedal(DifficultyManager.DifficultyLevel difficulty, MedalManager.Medals medal)
    {
        string keyName = LevelMedalKey(difficulty, medal);
        GameProgress.SetInt(keyName, 1);
    }

    /// <summary>
    /// Appends each medal whose key exists to this difficulty's list; the lists begin empty when
    /// LoadState runs from Awake.
    /// </summary>
    void LoadMedals(DifficultyManager.DifficultyLevel difficulty)
    {
        List<MedalManager.Medals> medals = GetMedalsByDifficulty(difficulty);

        string keyNameSurvivor = LevelMedalKey(difficulty, MedalManager.Medals.Survivor);
        string keyNameEngineer = LevelMedalKey(difficulty, MedalManager.Medals.Engineer);
        string keyNameInvestor = LevelMedalKey(difficulty, MedalManager.Medals.Investor);
        string keyNameScientist = LevelMedalKey(difficulty, MedalManager.Medals.Scientist);
        string keyNamePerfectionist = LevelMedalKey(difficulty, MedalManager.Medals.Perfectionist);
        string keyNameHero = LevelMedalKey(difficulty, MedalManager.Medals.Hero);

        if (GameProgress.HasKey(keyNameSurvivor))
            medals.Add(MedalManager.Medals.Survivor);
        if (GameProgress.HasKey(keyNameEngineer))
            medals.Add(MedalManager.Medals.Engineer);
        if (GameProgress.HasKey(keyNameInvestor))
            medals.Add(MedalManager.Medals.Investor);
        if (GameProgress.HasKey(keyNameScientist))
            medals.Add(MedalManager.Medals.Scientist);
        if (GameProgress.HasKey(keyNamePerfectionist))
            medals.Add(MedalManager.Medals.Perfectionist);
        if (GameProgress.HasKey(keyNameHero))
            medals.Add(MedalManager.Medals.Hero);
    }

    List<MedalManager.Medals> GetMedalsByDifficulty(DifficultyManager.DifficultyLevel difficulty)
    {
        switch (difficulty)
        {
            case DifficultyManager.DifficultyLevel.Easy: return easyMedals;
            case DifficultyManager.DifficultyLevel.Moderate: return moderateMedals;
            case DifficultyManager.DifficultyLevel.Hard: return hardMedals;
            case DifficultyManager.DifficultyLevel.Brutal: return brutalMedals;
        }
        AssertUtility.Error("Error in medal info, difficulty is not valid! Difficulty: " + difficulty);
        return new List<MedalManager.Medals>();
    }

    /// <summary>
    /// Produces keys shaped like "&lt;PackedKey&gt;d:Hardm:Investor". Enum member names are part of
    /// the key, so renaming a DifficultyLevel or Medals member means earlier saves for it are no
    /// longer found.
    /// </summary>
    string LevelMedalKey(DifficultyManager.DifficultyLevel difficulty, MedalManager.Medals medal)
    {
        string keyName = PackedKey() + DifficultyIdentifier + difficulty.ToString() + MedalIdentifier + medal.ToString();
        return keyName;
    }

    void LoadState()
    {
        string key = PackedKey();
		// A level with no saved key is Locked; otherwise the stored int is cast straight back to
		// LevelCompletionStates.
		if (GameProgress.HasKey(key))
		{
			LevelCompletionState = (LevelCompletionStates)GameProgress.GetInt(key, (int)LevelCompletionState);
		}
        else
        {
            LevelCompletionState = LevelCompletionStates.Locked;
        }

        LoadMedals(DifficultyManager.DifficultyLevel.Easy);
        LoadMedals(DifficultyManager.DifficultyLevel.Moderate);
        LoadMedals(DifficultyManager.DifficultyLevel.Hard);
        LoadMedals(DifficultyManager.DifficultyLevel.Brutal);
    }

    /// <summary>
    /// Persists Passed, then consults the active session. Credits generated in this run at or above
    /// medalMoneyTarget open challenges. Full research progress adds an upgrade point unless this
    /// level already holds the Scientist medal; ResearchPointProgress clamps to 1, so any total at
    /// or above the target counts as full.
    /// </summary>
    public void MarkPassed()
    {
        LevelCompletionState = LevelCompletionStates.Passed;

        // Persist
		string levelKey = PackedKey();
		GameProgress.SetInt(levelKey, (int)LevelCompletionState);

        // use StatisticsCollector to get the actual money generated value rather than the session's current money
        if (StatisticsCollector.Instance.GetLevelStatistics().creditsGenerated >= medalMoneyTarget)
            LevelCycle.Instance.ActiveLevelSession.OpenChallenges();

        if (LevelCycle.Instance.ActiveLevelSession.ResearchPointProgress() >= 1 && !HasUpgradeTokenAlready())
            LevelCycle.Instance.ActiveLevelSession.AddUpgradePoint();
    }

    /// <summary>
    /// Has no effect on a level that is already OpenNotPassed or Passed, so unlocking never resets
    /// a passed level.
    /// </summary>
    public void Unlock()
    {
        if (!IsOpen())
        {
            string levelKey = PackedKey();

            Debug.Log("Level unlocked: " + ParentGroup.name + "." + this.name + " packed key: " + levelKey);

            LevelCompletionState = LevelCompletionStates.OpenNotPassed;
            GameProgress.SetInt(levelKey, (int)LevelCompletionState);
        }
    }

    public bool IsOpen()
    {
        if (levelCompletionState == LevelCompletionStates.Locked)
        {
            return false;
        }
        return true;
    }

    public string NumberId()
    {
        // Letters are removed first and then leading zeros, so digits "07" give "7".
        return StringUtility.RemoveAlphabets(this.name).TrimStart('0');
    }
}
