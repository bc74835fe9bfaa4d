/*
 * Writes the prefix followed by the Steam ID into this object's text once, in Start. When Steam is
 * unavailable the ID stays 0, so the text ends in "0".
 */
using UnityEngine;

public class SteamIdText : MonoBehaviour {
    [SerializeField]
    string prefixString = "Your beta-registered Steam ID:";

    // Use this for initialization
    void Start() {
        ulong steamId = 0;

        if (Steam.IsAvailable()) {
            steamId = Steam.Instance.GetSteamId();
        }

        SpriteText spriteText = GetComponent<SpriteText>();
        spriteText.Text = prefixString + steamId.ToString();
    }
}
