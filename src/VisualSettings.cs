using UnityEngine;

/// <summary>
/// Applies the user's visual settings (full screen, render quality) to the screen and keeps them
/// in UserSettings. Quality index 0 to 3 is Fastest, Simple, Good and Fantastic.
/// </summary>
public class VisualSettings : MonoBehaviour
{
	private static readonly QualityLevel[] qualityLevels = { QualityLevel.Fastest, QualityLevel.Simple, QualityLevel.Good, QualityLevel.Fantastic };

	public static VisualSettings FindVisualSettings()
	{
		return (VisualSettings)FindObjectOfType(typeof(VisualSettings));
	}

	public bool FullScreen
	{
		set
		{
			UserSettings.FullScreen = value;
			ApplySettings();
			UserSettings.Save();
		}
	}

	public QualityLevel RenderQuality
	{
		set
		{
			UserSettings.VisualQuality = Mathf.Clamp(System.Array.IndexOf(qualityLevels, value), 0, qualityLevels.Length - 1);
			ApplySettings();
			UserSettings.Save();
		}
	}

	public void Load()
	{
		UserSettings.Load();
	}

	public void ApplySettings()
	{
		Screen.fullScreen = UserSettings.FullScreen;
		QualitySettings.currentLevel = qualityLevels[Mathf.Clamp(UserSettings.VisualQuality, 0, qualityLevels.Length - 1)];
	}
}
