/*
 * Drives one tutorial note: it localizes its text, parks itself at hidePosition on Awake, and
 * slides to its stored local position when shown and away again on removal.
 */
using System.Collections;
using UnityEngine;

public class TutorialNote : MonoBehaviour
{
    // References
    [SerializeField]
    private string tutorialContentsId = string.Empty;
    [SerializeField]
    private string tutorialContentsIosId = string.Empty;
    private SpriteText tutorialText;

    /// <summary>
    /// Captured as the local position before Awake moves the object to hidePosition in world space.
    /// </summary>
    private Vector3 originalPosition = Vector3.zero;
    private readonly Vector3 hidePosition = new Vector3(0, 2000, 0);

    private void Awake()
    {
        tutorialText = transform.FindChild("TutorialText").gameObject.GetComponent<SpriteText>();
        AssertUtility.IsValid(tutorialText, this.gameObject, "tutorialText");

        originalPosition = this.transform.localPosition;

        this.gameObject.transform.position = hidePosition;
    }

    private void Start()
    {
        // The mobile-specific text is used only on mobile and only when its id is non-empty;
        // otherwise the default id is used.
        if (ComputerInfo.Instance.RunningOnMobile() && tutorialContentsIosId != string.Empty)
        {
            Localizer.Instance.Resolve(tutorialContentsIosId, ref tutorialText, false);
        }
        else
        {
            Localizer.Instance.Resolve(tutorialContentsId, ref tutorialText, false);
        }
    }

    /// <summary>
    /// The animated path moves from hidePosition to originalPosition over 1 s with sinus in-out
    /// easing and no delay.
    /// </summary>
    private void ShowTutorialNote(bool animate)
    {
        if (animate)
        {
            AnimatePosition.Do(
                this.gameObject,
                EZAnimation.ANIM_MODE.To,
                hidePosition,
                originalPosition,
                EZAnimation.sinusInOut,
                1.0f,
                0.0f,
                anim => { },
                anim => { });
        }
        else
        {
            this.transform.localPosition = originalPosition;
        }
    }

    private void RemoveTutorialNote()
    {
        StartCoroutine(DoRemoveTutorialNote());
    }

    /// <summary>
    /// Waits for the end of the frame, then runs a 1 s By-mode animation from the current local
    /// position with hidePosition.
    /// </summary>
    private IEnumerator DoRemoveTutorialNote()
    {
        // Wait a while so that the arrow have time to disappear
        yield return new WaitForEndOfFrame();

        AnimatePosition.Do(
            this.gameObject,
            EZAnimation.ANIM_MODE.By,
            transform.localPosition,
            hidePosition,
            EZAnimation.sinusInOut,
            1.0f,
            0.0f,
            anim => { },
            anim => { });
    }
}
