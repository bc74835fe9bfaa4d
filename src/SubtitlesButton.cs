/*
 * Two-state toggle bound to the audio manager's subtitle setting. It shows the current setting on
 * start and on each re-enable, and when the player changes the state it writes the setting back
 * and saves user settings.
 */
using UnityEngine;

public class SubtitlesButton : MonoBehaviour {
    UIStateToggleBtn button;
    AudioManager audioManager;

    void Start() {
        button = GetComponent<UIStateToggleBtn>();
        AssertUtility.IsValid(button, gameObject, "button");

        audioManager = AudioManager.Instance;

        UpdateState();
    }

    void UpdateState() {
        int stateOn  = button.GetStateIndex("On");
        int stateOff = button.GetStateIndex("Off");

        if (audioManager.Subtitles) {
            button.SetToggleState(stateOn);
        } else {
            button.SetToggleState(stateOff);
        }
    }

    void OnEnable() {
        // Skips the first OnEnable, which runs before Start has fetched the audio manager.
        if (audioManager) {
            UpdateState();
        }
    }

    void OnStateChanged() {
        if (button.StateName == "On") {
            audioManager.Subtitles = true;
        } else {
            audioManager.Subtitles = false;
        }
        UserSettings.Save();
    }
}
