/*
 * Handles the buttons of the in-game menu: fast forward, pause, replay, skip, exit and
 * how-to-play. The fastForward field mirrors the time scale set through GameTime, and both toggle
 * methods update it. Awake finds the four how-to-play panels by name. OpenHowToPlay fills them on
 * first use and then starts the page sequence.
 */
using UnityEngine;

/// <summary>
/// 	Controls the in game menu behaviour.
/// </summary>
public class IngameMenuControls : MonoBehaviour
{
	[SerializeField]
	private GameObject howToPlayPanelParent;
	
	/// <summary>
	/// Found by name under howToPlayPanelParent in Awake, and stay null if that parent is unset or
	/// a name does not match.
	/// </summary>
	private GameObject howToPlayPanel1;
	private GameObject howToPlayPanel2;
	private GameObject howToPlayPanel3;
	private GameObject howToPlayPanel4;
	/// <summary>
	/// Set on the first OpenHowToPlay, which prevents later openings from creating the panel
	/// contents again.
	/// </summary>
	private HowToPlayInstancer instancer1;
	private HowToPlayInstancer instancer2;
	private HowToPlayInstancer instancer3;
	private HowToPlayInstancer instancer4;
	
	private bool fastForward;

	/// <summary>
	/// Same toggle as ToggleFastForward, with its sound, then sets the button state to 1 for on and
	/// 0 for off.
	/// </summary>
	public void InvokeToggleFastForward()
	{
		UIStateToggleBtn toggleButton = GetComponent<UIStateToggleBtn>();
		if (toggleButton) {
			ToggleFastForward();
			toggleButton.SetToggleState(fastForward ? 1 : 0);
		}
	}

	/// <summary>
	/// Does nothing when the state is unchanged; unlike the toggle, it plays no sound.
	/// </summary>
	public void SetFastForward(bool state)
	{
		if (this.fastForward != state) {
			this.fastForward = state;
			if (this.fastForward) {
				GameTime.FastForward();
			}
			else {
				GameTime.SetDefaultTimeScale();
			}
			UIStateToggleBtn toggleButton = GetComponent<UIStateToggleBtn>();
			if (toggleButton) {
				toggleButton.SetToggleState(fastForward ? 1 : 0);
			}
		}
	}

#region MonoBehaviour

	private void Awake() {
		if (this.howToPlayPanelParent) {
			UIPanel[] panels = this.howToPlayPanelParent.GetComponentsInChildren<UIPanel>();
			foreach (UIPanel p in panels) {
				if (p.name == "HowToPlayPanel1") {
					this.howToPlayPanel1 = p.gameObject;
				}
				if (p.name == "HowToPlayPanel2") {
					this.howToPlayPanel2 = p.gameObject;
				}
				if (p.name == "HowToPlayPanel3") {
					this.howToPlayPanel3 = p.gameObject;
				}
				if (p.name == "HowToPlayPanel4") {
					this.howToPlayPanel4 = p.gameObject;
				}
			}
				
		}
	}

#endregion MonoBehaviour

	/// <summary>
	/// Toggles the fast forward.
	/// </summary>
	private void ToggleFastForward()
	{
		//play effects
		AudioManager.Instance.PlayOneShotEffect(AudioEffects.Instance.guiButtonPlay);
		
		if (!fastForward) {
			
			fastForward = true;
			GameTime.FastForward();
		} else {

			fastForward = false;
			GameTime.SetDefaultTimeScale();
		}
	}
	
	/// <summary>
	/// Pause this instance.
	/// </summary>
	public void Pause ()
	{
		AudioManager.Instance.PlayOneShotEffect(AudioEffects.Instance.guiButtonPause);
		// Pausing does not touch fastForward, so the flag still holds the pre-pause choice.
		GameTime.Pause(true);
	}
	
	/// <summary>
	/// Unpause this instance.
	/// </summary>
	private void Unpause () {
		
		AudioManager.Instance.PlayOneShotEffect(AudioEffects.Instance.guiButtonPlay);
		GameTime.Pause(false);
	}
	
	/// <summary>
	/// Opens the how to play.
	/// </summary>
	private void OpenHowToPlay()
	{
		// Requires Awake to have found all four panels, each carrying a HowToPlayInstancer.
		if (!instancer1) {
			this.instancer1 = this.howToPlayPanel1.GetComponent<HowToPlayInstancer>();
			this.instancer1.InstantiateHowToPlay();	
		}
		if (!instancer2) {
			this.instancer2 = this.howToPlayPanel2.GetComponent<HowToPlayInstancer>();
			this.instancer2.InstantiateHowToPlay();	
		}
		if (!instancer3) {
			this.instancer3 = this.howToPlayPanel3.GetComponent<HowToPlayInstancer>();
			this.instancer3.InstantiateHowToPlay();	
		}
		if (!instancer4) {
			this.instancer4 = this.howToPlayPanel4.GetComponent<HowToPlayInstancer>();
			this.instancer4.InstantiateHowToPlay();	
		}
		UIBtnChangePanel btnChangePanel = GameObject.Find("NextPageButton").GetComponent<UIBtnChangePanel>();
		
		// Runs AdvanceHowToPlay(true) on the next-page button, which from outside the how-to-play
		// range opens the first page and shows the controls.
		btnChangePanel.SendMessage("AdvanceHowToPlay", true);
		
	}
	
	/// <summary>
	/// Replays the level.
	/// </summary>
	private void ReplayLevel()
	{
        LevelCycle.Instance.RestartLevel();
	}
	
	/// <summary>
	/// Skips the level.
	/// </summary>
	private void SkipLevel()
	{
        LevelCycle.Instance.SkipToNextLevel();
	}
	
	/// <summary>
	/// Exits to Main Menu.
	/// </summary>
	private void ExitToMain()
	{
		// The time scale is reset before leaving, so fast forward is not carried over once the
		// level is gone.
		GameTime.SetDefaultTimeScale();
        LevelCycle.Instance.ReturnToMainMenu();
	}
}
