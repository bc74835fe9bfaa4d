using UnityEngine;

/// <summary>
/// Shows the player's total score.
/// </summary>
public class PersistentScoreTexts : MonoBehaviour
{
	[SerializeField]
	private SpriteText totalScoreText;

	public void UpdateText()
	{
		totalScoreText.Text = StatisticsCollector.Instance.GetTotalScore().ToString();
	}

	private void Start()
	{
		AssertUtility.IsValid(totalScoreText, gameObject, "totalScoreText");
		UpdateText();
	}

	/** The text lives across scenes, so each loaded scene brings it up to date. */
	private void OnLevelWasLoaded()
	{
		UpdateText();
	}
}
