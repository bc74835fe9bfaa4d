using UnityEngine;

/// <summary>
/// Passes the game's achievement events on to Steam, where Steam is available; elsewhere they
/// are only logged.
/// </summary>
public class Achievements : MonoBehaviour
{
	public enum AchievementType
	{
		None,
		GorgMothership,
		BrainMothership,
		SundroidMothership,
		CreditsWatched
	}

	/** The achievement's API name, e.g. GorgMothership gives "gorg_mothership". */
	public static string GetId(AchievementType type)
	{
		string name = type.ToString();
		System.Text.StringBuilder id = new System.Text.StringBuilder();
		for (int i = 0; i < name.Length; i++)
		{
			if (i > 0 && char.IsUpper(name[i]))
				id.Append('_');
			id.Append(char.ToLowerInvariant(name[i]));
		}
		return id.ToString();
	}

	private void OnEnable()
	{
		EventManager.Connect<AchievementEvent>(ReceiveAchievement);
		EventManager.Connect<AchievementProgressEvent>(ReceiveAchievementProgress);
	}

	private void OnDisable()
	{
		EventManager.Disconnect<AchievementEvent>(ReceiveAchievement);
		EventManager.Disconnect<AchievementProgressEvent>(ReceiveAchievementProgress);
	}

	private void ReceiveAchievement(AchievementEvent data)
	{
		Debug.Log("Achievement: " + data.name);
		if (Steam.IsAvailable())
			Steam.Instance.SetAchievementState(data.name, true);
	}

	private void ReceiveAchievementProgress(AchievementProgressEvent data)
	{
		if (Steam.IsAvailable())
			Steam.Instance.SetStatInt(data.name, data.value);
	}
}
