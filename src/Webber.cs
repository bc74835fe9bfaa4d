/*
 * Starts a looping sound on its object whenever the component is enabled.
 */
using UnityEngine;

public class Webber : ResourceSatellite
{
    public AudioSource soundEffect;

    private void OnEnable()
    {
        AudioManager.Instance.PlayLoop(soundEffect, gameObject);
    }
}
