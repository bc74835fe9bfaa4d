/*
 * Links a four-step slider to the graphics quality level. RefreshState places the knob for the
 * current QualitySettings level, and DoSliderAction turns the chosen index back into a level and
 * stores it in VisualSettings. The two mappings mirror each other: Fastest 0, Simple 1, Good 2,
 * Fantastic 3.
 */
using UnityEngine;

public class GraphicsQualitySlider : SliderControls
{
	/// <summary>
	/// Starts as the current quality level in Awake and is then overwritten on each slider action.
	/// </summary>
	private QualityLevel selectedLevel;
	#region SliderControls

	protected override void RefreshState()
	{
		// determine which slider index to highlight based on current quality level
		int highlightIdx = 0;
		switch (QualitySettings.currentLevel) {
		case QualityLevel.Fastest:
			highlightIdx = 0;
			break;
		case QualityLevel.Simple:
			highlightIdx = 1;
			break;
		case QualityLevel.Good:
			highlightIdx = 2;
			break;
		case QualityLevel.Fantastic:
			highlightIdx = 3;
			break;
		// legacy settings
		default:
			highlightIdx = 3;
			break;
		}
		// move the knob to that index
		SetKnobToIndex(highlightIdx);
	}

	protected override void DoSliderAction()
	{
		// An index outside 0 to 3 also picks Fantastic.
		switch (SliderIndex) {
		case 0:
			this.selectedLevel = QualityLevel.Fastest;
			break;
		case 1:
			this.selectedLevel = QualityLevel.Simple;
			break;
		case 2:
			this.selectedLevel = QualityLevel.Good;
			break;
		case 3:
			this.selectedLevel = QualityLevel.Fantastic;
			break;
		// legacy settings
		default:
			this.selectedLevel = QualityLevel.Fantastic;
			break;
		}

        VisualSettings settings = VisualSettings.FindVisualSettings();
        settings.RenderQuality = this.selectedLevel;
	}
	
#endregion SliderControls
#region MonoBehaviour

	private void Awake() {
		this.selectedLevel = QualitySettings.currentLevel;
	}

#endregion MonoBehaviour
}
