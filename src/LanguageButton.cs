/*
 * Keeps a language toggle and the localizer in step, with On for English and Off for German. A
 * change is saved and re-localized at once, and the main menu reloads once when the button is next
 * disabled.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
	private UIStateToggleBtn	button;
	
	private Localizer	localizer;	
	private bool	localizationChanged = false;
	
	private void Start()
	{
		button = GetComponent<UIStateToggleBtn>();
		AssertUtility.IsValid(button, gameObject, "button");
		
		localizer = Localizer.Instance;

		UpdateState();
	}
	
	private void UpdateState()
	{
		// The state names are read as English for On and German for Off.
		int enStateIndex = button.GetStateIndex("On");
		int deStateIndex = button.GetStateIndex("Off");
		
		if (localizer.CurrentLanguage == Localizer.Language.English) {
			button.SetToggleState(enStateIndex);
		}
		else {
			button.SetToggleState(deStateIndex);
		}
	}
	
#region MonoBehaviour
	
	/// <summary>
	/// localizer is set in Start, so an enable that happens before Start is skipped.
	/// </summary>
	private void OnEnable()
	{
		if (localizer) {
			UpdateState();
		}
	}
	
	/// <summary>
	/// The reload runs only after a language change, and the flag is cleared first so it happens
	/// once.
	/// </summary>
	private void OnDisable()
	{
		if(localizationChanged) {

            localizationChanged = false;
            Loader.Instance.LoadLevel("MainMenu");
        }

    }
	
#endregion MonoBehaviour
	
	private void OnStateChanged()
	{
		if (button.StateName == "On") {
			localizer.CurrentLanguage = Localizer.Language.English;
		}
		else {
			localizer.CurrentLanguage = Localizer.Language.German;
		}
		
		localizationChanged = true;
		UserSettings.Save();
		
		localizer.ReLocalizeAllSpriteTexts();

		// The graphics quality slider keeps its own labels and is re-localized by hand; a
		// SliderGraphicsQuality object must exist.
		SliderControls sliderControls = GameObject.Find("SliderGraphicsQuality").GetComponent<SliderControls>();
		sliderControls.Relocalize();
	}
}
