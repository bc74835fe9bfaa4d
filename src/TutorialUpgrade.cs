using UnityEngine;

/// <summary>
/// Handles the notes in the upgrade tutorial
/// </summary>
public class TutorialUpgrade : MonoBehaviour
{
    public enum TutorialStages { None, SatelliteSelectorTutorial, IngameTutorial, UpgradeTutorial }

    /// <summary>
    /// Upgrade stage to remove tutorial, that means until stageForRemoval the tutorial will remain on the level.
    /// </summary>
    [SerializeField]
    private TutorialStages stageForRemoval;

    /// <summary>
    /// Has this balloon finished showing the note
    /// </summary>
    private bool tutorialProcessed = false;

    // Use this for initialization
    void Start()
    {
        // Fixed at zero, so the removal branch runs only when stageForRemoval is None.
        int maxUpgradeStage = 0;

        //Remove tutorial when current stage is not the tutorial stage
        if (maxUpgradeStage >= (int)stageForRemoval)
        {
            // Sent before Destroy so that receivers on this object still get the messages this
            // frame.
            base.SendMessage("RemoveTutorial");
            BroadcastMessage("RemoveTutorialNote"); //remove note
            Destroy(this.gameObject);
            tutorialProcessed = true;
            return;
        }

        tutorialProcessed = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Notes wait until no object named "Encyclopedia" exists, so they never appear over an
        // open encyclopedia.
        if (tutorialProcessed == false && GameObject.Find("Encyclopedia") == false)
        {
            tutorialProcessed = true; //won't do this again;

            gameObject.SendMessage("ShowTutorialNotes");
        }
    }
}
