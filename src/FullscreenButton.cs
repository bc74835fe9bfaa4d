/*
 * Keeps a two-state toggle button in step with the fullscreen setting. On Start and each later
 * enable it reads Screen.fullScreen into the button, then writes the button's state into
 * VisualSettings through OnStateChanged.
 */
using UnityEngine;

public class FullscreenButton : MonoBehaviour
{
	private UIStateToggleBtn button;

    private VisualSettings visualSettings;

	private void Start()
	{
		button = GetComponent<UIStateToggleBtn>();
		AssertUtility.IsValid(button, gameObject, "button");

        visualSettings = VisualSettings.FindVisualSettings();

		UpdateState();
	}
	
	private void UpdateState()
	{
		int onStateIndex = button.GetStateIndex("On");
		int offStateIndex = button.GetStateIndex("Off");
		
		if (Screen.fullScreen) {
			button.SetToggleState(onStateIndex);
		}
		else {
			button.SetToggleState(offStateIndex);
		}
		OnStateChanged();
	}
	
#region MonoBehaviour

	/// <summary>
	/// OnEnable can run before Start, when visualSettings is still unset, so the first sync waits
	/// for Start.
	/// </summary>
	private void OnEnable() {
		if (this.visualSettings) {
			UpdateState();
		}
	}
	
#endregion MonoBehaviour
	
	/// <summary>
	/// Any state name other than On turns fullscreen off.
	/// </summary>
	private void OnStateChanged()
	{
		if (button.StateName == "On") {
			visualSettings.FullScreen = true;
		}
		else {
			visualSettings.FullScreen = false;
		}
	}
}
