/*
 * Moves through the four how-to-play panels in the panel manager and slides the page controls in
 * and out. AdvanceHowToPlay wraps around the panel indices and updates the "page n/4" label. When
 * called from outside the how-to-play range it also shows the controls. The back button instance
 * also turns Escape into a tap on its own panel-change button, but only while the controls are
 * shown.
 */
using UnityEngine;

/// <summary>
/// 	Generic navigation control for displaying the next how to play screen.
/// </summary>
public class HowToPlayControls : MonoBehaviour
{
	// hardcoded for now as they are not subject to
	// change to runtime modifications and consist of 4 screens
	private const int FirstHowToPlayPanelIndex = 21;
	private const int LastHowToPlayPanelIndex = 24;
	
	/// <summary>
	/// Set only for the object named BackButton, so just that one instance reacts to Escape.
	/// </summary>
	private bool isBackButton;
	
	/// <summary>
	/// Written by HowToPlayControlsVisibility on the BackButton instance, marking whether the
	/// controls are on screen.
	/// </summary>
	public bool controlsShown = false;

#region MonoBehaviour

	private void Awake()
	{
		if (this.name == "BackButton") {
			isBackButton = true; 
		}
	}
	
	private void Update()
	{
		if (isBackButton && controlsShown &&Input.GetKeyUp(KeyCode.Escape)) {
			
			UIBtnChangePanel btnChangePanel = GetComponent<UIBtnChangePanel>();

			if (btnChangePanel) {

				// A synthetic tap event makes the panel button act as if it had been clicked.
				POINTER_INFO pi = new POINTER_INFO();
				pi.evt = POINTER_INFO.INPUT_EVENT.TAP;

				btnChangePanel.OnInput(pi);
			}
		}
	}
	
#endregion MonoBehaviour

	/// <summary>
	/// Advances the how to play screen forward.
	/// </summary>
	private void NextHowToPlay()
	{
		AdvanceHowToPlay(true);
	}
	
	/// <summary>
	/// Advances the how to play screen backward.
	/// </summary>
	private void PreviousHowToPlay()
	{
		AdvanceHowToPlay(false);
	}
	
	private void HideHowToPlayControls()
	{
		HowToPlayControlsVisibility(false);
	}
	
	/// <summary>
	/// Slides the HowToPlayControlGraphics object 520 units up to show it or 520 down to hide it
	/// over 0.3 seconds. Each call moves it from where it is now, so calls must alternate show and
	/// hide to stay in place.
	/// </summary>
	private void HowToPlayControlsVisibility(bool show)
	{
		GameObject howToPlayControls = GameObject.Find("HowToPlayControlGraphics");
		AssertUtility.IsValid(howToPlayControls, gameObject, "howToPlayControls");
		
		float time = 0.3f;
		float	yDistance = 520;

		// Expects a child named BackButton with this component under the controls object.
		HowToPlayControls backButtonControl = TransformUtility.FindChildWithComponent<HowToPlayControls>(howToPlayControls, "BackButton");

		backButtonControl.controlsShown = show;

		if (!show) {
			yDistance = -yDistance;
		}
		
		AnimatePosition.Do(howToPlayControls, EZAnimation.ANIM_MODE.To, 
											   howToPlayControls.transform.localPosition,
											   howToPlayControls.transform.localPosition + new Vector3(0, yDistance), 
											   EZAnimation.sinusInOut, 
											   time, 
											   0, 
											   delegate(EZAnimation anim) {
												},
												delegate(EZAnimation anim) {
												}
												);
	}
	
	/// <summary>
	/// Reads the current panel index, steps it and wraps it within 21 to 24. From 24 forward gives
	/// 25, which wraps to 21. From 21 back gives 20, which wraps to 24.
	/// </summary>
	private void AdvanceHowToPlay(bool forward)
	{
		UIBtnChangePanel btnChangePanel = GetComponent<UIBtnChangePanel>();
		int target = btnChangePanel.panelManager.CurrentPanel.index;
		UIPanelManager.MENU_DIRECTION direction = UIPanelManager.MENU_DIRECTION.Auto;
		
		// Coming from a panel outside the range sets the target to 20 and shows the controls, so a
		// forward step lands on the first page, 21, and a backward step wraps to the last page,
		// 24.
		if (target < FirstHowToPlayPanelIndex || target > LastHowToPlayPanelIndex) {
			
			target = 20;
			HowToPlayControlsVisibility(true);
		}
		
		if (forward) {
			direction = UIPanelManager.MENU_DIRECTION.Forwards;
			target++;
		}
		else {
			direction = UIPanelManager.MENU_DIRECTION.Backwards;
			target--;
		}
		
		if (target > LastHowToPlayPanelIndex) {
			target = FirstHowToPlayPanelIndex;
		}
		
		if (target < FirstHowToPlayPanelIndex) {
			target = LastHowToPlayPanelIndex;
		}
		
		if (target >= FirstHowToPlayPanelIndex && 
			target <= LastHowToPlayPanelIndex) {
			
			GameObject text = GameObject.Find("HowToPlayPageText");
			SpriteText spriteText = text.GetComponentInChildren<SpriteText>();
			if(spriteText) {
				Localizer.Instance.Resolve("how_to_play_page", ref spriteText, true);
				// The page number is the offset from the first panel plus one: panel 23 gives
				// "3/4".
				spriteText.Text = spriteText.text + " " + (target - FirstHowToPlayPanelIndex + 1).ToString() + "/" + 4.ToString();
			}
												
			btnChangePanel.panelManager.BringIn(target, direction);
		}
	}
}
