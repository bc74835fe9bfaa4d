using UnityEngine;
using System.Collections;

/// <summary>
/// Handles skip tutorial without removing it from the level
/// </summary>
public class TutorialSkipButton : MonoBehaviour
{
    [SerializeField]
    private GameObject tutorialLauncher; //which tutorials will be skipped
    private SpriteText tutorialText; //Skip text

    [SerializeField]
    private string tutorialContentsId = string.Empty;

    [SerializeField]
    private string tutorialContentsIosId = string.Empty;

    private UIButton button;

    private Camera guiCamera;

    public void Hidebutton()
    {
        // Named for hiding, but it only starts the slide-off coroutine; the tutorial is not
        // skipped and game time is not resumed.
        StartCoroutine(DoRemoveTutorial());
    }

    /// <summary>
    /// Shows the skip button
    /// </summary>
    public void Showbutton()
    {
        button.Hide(false);
    }

    // Use this for initialization
    void Start()
    {
        // init components
        button = GetComponent<UIButton>();
        tutorialText = button.spriteText;
        // Hidden at start so the button only appears once Showbutton is called.
        button.Hide(true);

        AssertUtility.IsValid(button, gameObject, "button");
        AssertUtility.IsValid(tutorialText, gameObject, "tutorialText");
        AssertUtility.IsValid(tutorialLauncher, gameObject, "tutorialLauncher");


        
        // The mobile text id is used only when one is set; otherwise both platforms share
        // tutorialContentsId.
        if (ComputerInfo.Instance.RunningOnMobile() && tutorialContentsIosId != string.Empty)
        {
            Localizer.Instance.Resolve(tutorialContentsIosId, ref tutorialText, false);
        }
        else
        {
            Localizer.Instance.Resolve(tutorialContentsId, ref tutorialText, false);
        }
        guiCamera = MainGameLogic.FindGuiCamera();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray guiRay = guiCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            // The ray only hits colliders on the "EzGui" layer, up to 1000 units from the GUI
            // camera.
            Physics.Raycast(guiRay, out hitInfo, 1000.0f, (1 << LayerMask.NameToLayer("EzGui")));
            // If nothing is hit, hitInfo.collider is null, so the check fails and no skip happens.
            if (hitInfo.collider && hitInfo.collider.gameObject == gameObject)
                SkipTutorials();
        }
    }

    /// <summary>
    /// Ends the tutorial sequence and triggers the fade out.
    /// </summary>
    private void SkipTutorials()
    {
        StartCoroutine(DoRemoveTutorial());

        //Check if game time is paused by tutorial balloon
        while (GameTime.TutorialPaused)
        {
            // Looped rather than called once so that every pending tutorial pause is released and
            // game time runs again.
            GameTime.TutorialPause(false); //continue game time
        }

        if (tutorialLauncher)
        {
            tutorialLauncher.SendMessage("TutorialFinished");
        }
    }

    private IEnumerator DoRemoveTutorial()
    {
        // Waits for the end of the frame before the slide starts.
        yield return new WaitForEndOfFrame();
        // Moves the button 1000 units down over one second with no delay, leaving it off screen
        // rather than destroying it.
        AnimatePosition.Do(this.gameObject, EZAnimation.ANIM_MODE.By, transform.localPosition, new Vector3(0, -1000, transform.localPosition.z), EZAnimation.sinusInOut, 1.0f, 0.0f, delegate(EZAnimation anim)
      {
      }, delegate(EZAnimation anim)
      {
      });
    }
}
