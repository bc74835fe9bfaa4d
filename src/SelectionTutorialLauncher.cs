/*
 * Runs a four-step tutorial for the satellite selection screen as one coroutine and disables the
 * launch button's collider until the steps are done. Each step spawns a tutorial card under this
 * object and waits frame by frame for a condition: three satellites chosen, the research card
 * dismissed, no upgrades left to assign, then the upgrade card dismissed. The progress text shows
 * the current step as "n/4". TutorialFinished lets a caller end early, which re-enables the button
 * and destroys this object together with its spawned children.
 */
using UnityEngine;
using System.Collections;

public class SelectionTutorialLauncher : MonoBehaviour {
    /// <summary>
    /// Arrows keep the x and y of the given GUI position but always sit at this depth.
    /// </summary>
    private const float ArrowOffsetZ = -490.0f;

    [SerializeField]
    SpriteText tutorialProgressText;
    [SerializeField]
    TutorialControls selectSatelliteInfo;
    [SerializeField]
    TutorialControls researchInfo;
    [SerializeField]
    TutorialControls assignResearchInfo;
    [SerializeField]
    TutorialControls upgradeInfo;

    TutorialSkipButton tutorialSkipButton;
    BoxCollider launchLevelButton;

    public void TutorialFinished() {
        launchLevelButton.enabled = true;
        Destroy(gameObject);
    }

    void Start() {
        tutorialSkipButton = GameObject.Find("SkipTutorialsButton").GetComponent<TutorialSkipButton>();
        AssertUtility.IsValid(tutorialSkipButton, gameObject, "tutorialSkipButton");

        tutorialProgressText.Text = string.Empty;
        tutorialProgressText.Hide(true);

        StartCoroutine(CustomTutorialFlow());
    }

    GameObject InstantiateTutorialCard(TutorialControls tutorialPrefab) {
        GameObject tutorial = (GameObject) Instantiate(tutorialPrefab.gameObject);
        tutorial.transform.parent = gameObject.transform;
        // The message reaches ShowTutorialNotes on the clone's TutorialControls, which activates
        // the card and may lock input or pause the game.
        tutorial.SendMessage("ShowTutorialNotes");
        return tutorial;
    }

    GameObject InstantiateArrow(TutorialArrow arrow, Vector3 guiPosition) {
        Vector3 position = new Vector3(guiPosition.x, guiPosition.y, ArrowOffsetZ);
        GameObject arrowObject = (GameObject) Instantiate(arrow.gameObject, position, arrow.transform.rotation);
        arrowObject.transform.parent = gameObject.transform;
        return arrowObject;
    }

    void SetProgress(int step) {
        // Resolve replaces the whole text with the localized step label, so the count is appended
        // fresh on each call instead of piling up.
        Localizer.Instance.Resolve("tutorial_step", ref tutorialProgressText);
        tutorialProgressText.Text += " " + step + "/4";
    }

    IEnumerator CustomTutorialFlow() {
        // Waits one frame so that objects set up in their own Start are in place before the
        // lookups below.
        yield return 0;
        launchLevelButton = GameObject.Find("LaunchLevelButton").GetComponent<BoxCollider>();
        launchLevelButton.enabled = false;

        tutorialSkipButton.Showbutton();
        SetProgress(1);
        tutorialProgressText.Hide(false);

        // Display select satellite info.
        GameObject selectCard = InstantiateTutorialCard(selectSatelliteInfo);
        SatelliteSelector satelliteSelector = GameObject.Find("SatelliteSelector").GetComponent<SatelliteSelector>();
        while (satelliteSelector.ChosenSatellites().Length < 3) {
            yield return 0;
        }
        // This card is removed by code once its condition holds. The research and upgrade cards
        // are not removed here; the loops wait until the player dismisses them.
        selectCard.GetComponent<TutorialControls>().RemoveTutorial();
        SetProgress(2);

        // Display research info.
        GameObject researchCard = InstantiateTutorialCard(researchInfo);
        while (researchCard.GetComponent<TutorialControls>().IsActive()) {
            yield return 0;
        }
        SetProgress(3);

        // Display Assing research info.
        GameObject assignResearchCard = InstantiateTutorialCard(assignResearchInfo);
        // Step 3 ends only when every available upgrade has been assigned.
        while (satelliteSelector.AvailableUpgrades > 0) {
            yield return 0;
        }
        assignResearchCard.GetComponent<TutorialControls>().RemoveTutorial();
        SetProgress(4);

        // Display upgrade modules info.
        tutorialSkipButton.Hidebutton();
        GameObject upgradeCard = InstantiateTutorialCard(upgradeInfo);
        while (upgradeCard.GetComponent<TutorialControls>().IsActive()) {
            yield return 0;
        }

        // Re-enables launching but leaves this object alive, unlike TutorialFinished.
        launchLevelButton.enabled = true;
    }
}
