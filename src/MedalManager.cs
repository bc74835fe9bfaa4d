using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the post-level screen: awards the medals of a won level at the difficulty played, shows them,
/// and finishes the level's scoring. The medal names are save keys.
/// </summary>
public class MedalManager : MonoBehaviour
{
	public enum Medals
	{
		Survivor,
		Engineer,
		Investor,
		Scientist,
		Perfectionist,
		Hero
	}

	private List<Medals> awarded = new List<Medals>();

	public bool IsInvestorAwarded()
	{
		return awarded.Contains(Medals.Investor);
	}

	public bool IsScientistAwarded()
	{
		return awarded.Contains(Medals.Scientist);
	}

	/// <summary>
	/// Survivor for winning, Engineer for losing no satellite, Investor for generating the level's
	/// money target, Scientist for reaching its research target, Perfectionist for a habitat at full
	/// health, Hero for destroying every enemy.
	/// </summary>
	private List<Medals> EarnedMedals()
	{
		LevelSession session = LevelCycle.Instance.ActiveLevelSession;
		StatisticsCollector.LevelStatistics statistics = StatisticsCollector.Instance.GetLevelStatistics();
		List<Medals> earned = new List<Medals>();

		earned.Add(Medals.Survivor);
		if (statistics.satellitesLost == 0)
			earned.Add(Medals.Engineer);
		if (statistics.creditsGenerated >= LevelCycle.Instance.CurrentLevel.MedalMoneyTarget)
			earned.Add(Medals.Investor);
		if (session.ResearchPointProgress() >= 1)
			earned.Add(Medals.Scientist);
		if (statistics.habitatHealth >= 1)
			earned.Add(Medals.Perfectionist);
		if (statistics.enemiesDestroyed >= session.TotalEnemyAmount)
			earned.Add(Medals.Hero);
		return earned;
	}

	private void Awake()
	{
		LevelSession session = LevelCycle.Instance.ActiveLevelSession;
		LevelParameters level = LevelCycle.Instance.CurrentLevel;
		DifficultyManager.DifficultyLevel difficulty = LevelCycle.Instance.Difficulty.ActiveDifficulty;

		if (session.Victory && session.CurrentGameMode != LevelSession.GameMode.Arcade)
		{
			foreach (Medals medal in EarnedMedals())
			{
				awarded.Add(medal);
				if (!level.HasMedal(difficulty, medal))
					level.GiveMedal(difficulty, medal);
			}
		}

		// Each medal has a child of its name whose sprite shows only when it was earned.
		foreach (Medals medal in System.Enum.GetValues(typeof(Medals)))
		{
			Transform medalNode = transform.FindChild(medal.ToString());
			if (medalNode && medalNode.GetComponent<PackedSprite>())
				medalNode.GetComponent<PackedSprite>().Hide(!awarded.Contains(medal));
		}

		StatisticsCollector.Instance.ScoringFinished();
	}
}
