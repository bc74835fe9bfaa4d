/*
 * A tutorial card that, when shown, marks itself active, may lock GUI input and pause the game,
 * and broadcasts ShowTutorialNote to its children. It is removed through RemoveTutorial, or by a
 * click or Escape when removeOnClick is set and the show animation has had time to finish. Removal
 * undoes the lock and pause, broadcasts RemoveTutorialNote and destroys the object after the
 * transition. Each change in activity is reported to a TutorialLauncher when one is found, and
 * other scripts poll IsActive to wait for dismissal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialControls : MonoBehaviour {
    [SerializeField] public bool pauseGame    = true;
    [SerializeField] bool animate      = true;
    [SerializeField] bool lockInput;
    [SerializeField] bool removeOnClick = true;
    bool tutorialActive = false;
    UIManager uiManager = null;
    float timePassed    = 0.0f;
    TutorialLauncher tutorialLauncher;
    /// <summary>
    /// Records whether this card paused the game, so removing it only undoes a pause that it caused
    /// itself.
    /// </summary>
    bool pauseDone = false;

    public const float TransitionDuration = 1.0f;

    public bool IsActive() {
        return tutorialActive;
    }

    public void ShowTutorialNotes() {
        if (!uiManager) {
            // ShowTutorialNotes can arrive by SendMessage right after Instantiate, before Start
            // has cached the manager, so the manager is also looked up here.
            uiManager = GameObject.Find("EzGuiManager").GetComponent<UIManager>();
        }

        SetActive(true);

        timePassed = 0.0f;

        if (lockInput) {
            uiManager.LockInput();
        }

        // An already paused game is left alone and pauseDone stays false. Fast-forward is switched
        // off before the tutorial pause begins.
        if (pauseGame && !GameTime.Paused) {
            GameObject gameLogicObject = AssertUtility.CheckedFind("GameLogic", gameObject, "Game logic not found");
            GameObject fastForwardButton = TransformUtility.GetChildRecursive(gameLogicObject, "FastForwardButton");
            IngameMenuControls ingameMenuControls = fastForwardButton.GetComponent<IngameMenuControls>();

            if (ingameMenuControls) {
                ingameMenuControls.SetFastForward(false);
            }

            GameTime.TutorialPause(true);
            pauseDone = true;
        }

        // Children receive the animate flag together with the message.
        gameObject.BroadcastMessage("ShowTutorialNote", animate);
    }

    void Awake() {
        GameObject tutorialLauncherObject = GameObject.Find("TutorialLauncher");

        if (tutorialLauncherObject) {
            tutorialLauncher = tutorialLauncherObject.GetComponent<TutorialLauncher>();
        }
    }

    // Use this for initialization
    void Start() {
        uiManager =  GameObject.Find("EzGuiManager").GetComponent<UIManager>();
        AssertUtility.IsValid(uiManager, gameObject, "uiManager");
    }

    void OnDestroy() {
        if (uiManager && lockInput) {
            uiManager.UnlockInput();
        }
    }

    IEnumerator DoRemoveTutorial() {
        SetActive(false);
        BroadcastMessage("RemoveTutorialNote");

        uiManager = GameObject.Find("EzGuiManager").GetComponent<UIManager>();
        if (lockInput) {
            uiManager.UnlockInput();
        }

        if (pauseDone) {
            GameTime.TutorialPause(false);
        }

        // Waits slightly longer than the transition so the removal animations can finish before
        // the object is destroyed.
        yield return new WaitForSeconds(TransitionDuration + 0.1f);

        Destroy(gameObject);
    }

    public void RemoveTutorial() {
        // The guard stops a second removal from starting, because the coroutine clears
        // tutorialActive at its first step.
        if (tutorialActive) {
            StartCoroutine(DoRemoveTutorial());
        }
    }

    // Update is called once per frame
    void Update() {
        timePassed += GameTime.RealTimeDelta;

        if (removeOnClick && tutorialActive) {
            // With animate on, a click or Escape in the first second of real time is ignored. Real
            // time keeps running while the game is paused, so the card cannot be dismissed before
            // its show transition ends.
            if (!animate || timePassed > TransitionDuration) {
                if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape)) {
                    RemoveTutorial();
                }
            }
        }
    }

    void SetActive(bool active) {
        tutorialActive = active;

        if (tutorialLauncher) {
            if (active == true) {
                tutorialLauncher.TutorialNoteAdded();
            } else {
                tutorialLauncher.TutorialNoteRemoved();
            }
        }
    }
}
