/*
 * Holds the state of one level run: money, research points, upgrade points, the game mode, and
 * flags that report what the run unlocked. NewSession must be called while
 * LevelCycle.Instance.CurrentLevel and a scene object named "Timeline" exist. It copies targets
 * and starting money from that level's LevelParameters and counts enemies from the timeline. Money
 * and research gains are reported to StatisticsCollector, and upgrade points are written to
 * GameProgress under UpgradePointKey as soon as they are earned.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class LevelSession
{
    public static readonly String UpgradePointKey = "UpP";

    private bool victory;
    private bool sessionActive;

    private float money;
    private int researchPoints;
    private int totalUpgradePoints;
    private int totalEnemyAmount;
    private bool upgradeTokenEarned;
    private bool newChallengesOpened;
    
	private int researchPointTarget = 100;
    private int moneyGeneratedTarget = 100;

    private int arcadeWaveCount;

    private GameMode currentGameMode;

    public enum GameMode : int
    {
        Story,
        Challenge,
        Arcade
    }

    /// <summary>
    /// During a run the in-memory counter is used, which AddUpgradePoint keeps in step with
    /// GameProgress; after EndSession the saved value is read instead.
    /// </summary>
    public int TotalUpgradePoints
    {
        get
        {
            if (sessionActive)
            {
                return totalUpgradePoints;
            }
            return GameProgress.GetInt(UpgradePointKey);
        }
    }

    public bool UpgradeTokenEarned
    {
        get
        {
            return upgradeTokenEarned;
        }
    }

    public int ArcadeWaveCount
    {
        get
        {
            return arcadeWaveCount;
        }
        set
        {
            arcadeWaveCount = value;
        }
    }

    public bool NewChallengesOpened
    {
        get
        {
            return newChallengesOpened;
        }
    }

    public bool IsChallenge
    {
        get
        {
            if (currentGameMode == GameMode.Challenge)
                return true;
            return false;
        }
    }

    public GameMode CurrentGameMode { get { return currentGameMode; } }

    public int TotalEnemyAmount { get { return totalEnemyAmount; } }

    public float Money
    {
        get
        {
            return money;
        }
    }

    public float ResearchPoints
    {
        get
        {
            return researchPoints;
        }
    }

    public bool Victory
    {
        get
        {
            return victory;
        }
        set
        {
            victory = value;
        }
    }

    public bool SessionActive
    {
        get
        {
            return sessionActive;
        }
    }

    public bool CheckMoneyAvailable(float cost)
    {
        if (cost <= money)
            return true;
        return false;
    }

    /// <summary>
    /// Positive amounts are reported as money generated and negative ones as money spent with the
    /// sign removed, so ChangeMoney(-30) reports 30 spent; zero reports nothing.
    /// </summary>
    public void ChangeMoney(float changeAmount)
    {
        money += changeAmount;
        if (changeAmount > 0)
        {
            StatisticsCollector.Instance.MoneyGenerated(changeAmount);
        }
        else if (changeAmount < 0)
        {
            StatisticsCollector.Instance.MoneySpent(-changeAmount);
        }
    }

    /// <summary>
    /// Resets the per-run flags and counters, but upgrade points are reloaded from the saved total
    /// rather than reset.
    /// </summary>
    public void NewSession(GameMode gameMode)
    {
        totalUpgradePoints = GameProgress.GetInt(UpgradePointKey);
        totalEnemyAmount = CalculateEnemyAmount();
	    researchPointTarget = LevelCycle.Instance.CurrentLevel.ResearchPointTarget;
        moneyGeneratedTarget = LevelCycle.Instance.CurrentLevel.MedalMoneyTarget;
        money = LevelCycle.Instance.CurrentLevel.availableMoney;
        currentGameMode = gameMode;
        upgradeTokenEarned = false;
        newChallengesOpened = false;        
        researchPoints = 0;
        sessionActive = true;
		victory = false;
    }

    /// <summary>
    /// Decreases lower the points but are not reported to StatisticsCollector.
    /// </summary>
    public void ChangeResearchPoints(int changeAmount)
    {
        researchPoints += changeAmount;
        if (changeAmount > 0)
        {
            StatisticsCollector.Instance.ResearchGenerated(changeAmount);
        }
    }

    public void EndSession()
    {
        sessionActive = false;
    }

    /// <summary>
    /// Only story runs earn points. The new total is saved immediately and sent as progress for the
    /// "the_researcher" achievement.
    /// </summary>
    public void AddUpgradePoint()
    {
        if (currentGameMode == GameMode.Story)
        {
            // Because the last level is a victory lap and can be repeated infinitely we will not add upgrade points.
            if (LevelCycle.Instance.CurrentLevelNumber != 21)
            {
                upgradeTokenEarned = true;
                totalUpgradePoints++;
                GameProgress.SetInt(UpgradePointKey, totalUpgradePoints);

                Debug.Log("1 upgrade point added, total points: " + totalUpgradePoints);

                EventManager.Send<AchievementProgressEvent>(
                    new AchievementProgressEvent("the_researcher", totalUpgradePoints));
            }
            else
            {
                Debug.Log("Level 21: no upgrade token added");
            }
        }
    }

    /// <summary>
    /// newChallengesOpened is only ever set to true here, so once a call finds new challenges the
    /// flag stays set until the next NewSession.
    /// </summary>
    public void OpenChallenges()
    {
        if (currentGameMode == GameMode.Story)
        {
            bool newChallengesfound = LevelCycle.Instance.UnlockLevelChallenges(LevelCycle.Instance.CurrentLevel);
            if(newChallengesfound)
                newChallengesOpened = true;
        }
    }

    /// <summary>
    /// The ratio of points to target, clamped to 0..1: 50 of 100 gives 0.5 and 150 of 100 gives 1.
    /// MarkPassed treats 1 as the target reached.
    /// </summary>
    public float ResearchPointProgress()
    {
		float researchProgress = (float)researchPoints / (float)researchPointTarget;
		researchProgress = Mathf.Clamp(researchProgress, 0.0f, 1.0f);

        return researchProgress;
    }

    /// <summary>
    /// Uses credits generated as counted by StatisticsCollector, so spending money does not lower
    /// this progress.
    /// </summary>
    public float MoneyGeneratedProgress()
    {
        float moneyGenerated = StatisticsCollector.Instance.GetLevelStatistics().creditsGenerated;
        float moneyGeneratedProgress = moneyGenerated / moneyGeneratedTarget;
        moneyGeneratedProgress = Mathf.Clamp(moneyGeneratedProgress, 0.0f, 1.0f);

        return moneyGeneratedProgress;
    }

    /// <summary>
    /// Counts every alien the timeline's wavelets will spawn. For example, a wavelet of 5
    /// BrainBreeders adds 5 + 15 = 20.
    /// </summary>
    private int CalculateEnemyAmount()
    {
        var timeline = GameObject.Find("Timeline");
        
        AssertUtility.Check(timeline, "LevelSession: timeline was not found");

        var allWavelets = timeline.GetComponentsInChildren<Wavelet>();
        var numberOfEnemies = 0;
        
        foreach (Wavelet w in allWavelets)
        {
            numberOfEnemies += w.NumberOfAliensToSpawn;

	        if (w.alienPrefab)
	        {
				// Each brain breeder splits, so add three more enemies per breeder
				if (w.alienPrefab.name == "BrainBreeder")
				{
					numberOfEnemies += (3 * w.NumberOfAliensToSpawn);
				}

                // Count singular triggered wavelets as enemies.
                if (w.NumberOfAliensToSpawn == 0)
                {
                    // Such a wavelet, which has a prefab but spawns no aliens, qualifies only with
                    // a removal time of 0 or of 999 and above.
                    if (w.SceneItemRemovalTime == 0 || w.SceneItemRemovalTime >= 999f)
                    {
                        numberOfEnemies++;
                    }
                }
	        }
        }

        return numberOfEnemies;
    }
}
