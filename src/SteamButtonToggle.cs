/*
 * Enables this button's collider and child text only while Steam is available. It re-checks every
 * frame, so the button appears or hides as availability changes.
 */
using UnityEngine;

public class SteamButtonToggle : MonoBehaviour {
    public void Start() {
        SetState(Steam.IsAvailable());
    }

    public void Update() {
        SetState(Steam.IsAvailable());
    }

    public void SetState(bool enabled) {
        GetComponent<BoxCollider>().enabled = enabled;
        
        GetComponentInChildren<SpriteText>().enabled = enabled;
        GetComponentInChildren<SpriteText>().Hide(!enabled);
    }
}
