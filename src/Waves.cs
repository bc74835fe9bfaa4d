/*
 * Reacts to two global events while enabled. At game start it previews the path of the wavelet
 * that launches earliest across all child wormholes. The first alien spawn plays the wave-starting
 * sound once.
 */
using UnityEngine;

public class Waves : MonoBehaviour
{
	private bool firstAlienSpawned = false;

	void OnEnable() {
		EventManager.Connect<AlienSpawnedEvent>(ReceiveAlienSpawnedEvent);
		EventManager.Connect<InGameStartEvent>(InGameStart);
	}
	
	void OnDisable() {
		EventManager.Disconnect<InGameStartEvent>(InGameStart);
		EventManager.Disconnect<AlienSpawnedEvent>(ReceiveAlienSpawnedEvent);
	}
	
	void InGameStart(InGameStartEvent data) {
		Wormhole[] wormholes = gameObject.GetComponentsInChildren<Wormhole>();
		float shortestTimeToLaunch = float.MaxValue;
		Wavelet firstWavelet = null;
		foreach (Wormhole wh in wormholes) {
			Wavelet wavelet = wh.FindFirstWaveletWithPath();
			if (wavelet) {
				// Launch time is the wavelet's offset plus its wormhole's opening time, so an
				// offset of 3 with an opening time of 5 (8) beats 2 with 7 (9).
				float timeToLaunch = wavelet.SpawnTimeFromWormholeStart + wh.openTime;
				if (timeToLaunch < shortestTimeToLaunch) {
					shortestTimeToLaunch = timeToLaunch;
					firstWavelet = wavelet;
				}
			}
		}
		if (firstWavelet != null) {
			firstWavelet.ShowPathPreview();
		}
	}
	
	void ReceiveAlienSpawnedEvent(AlienSpawnedEvent data) {
		if (!firstAlienSpawned) {
			firstAlienSpawned = true;
			AudioManager.Instance.PlayOneShotEffect(AudioEffects.Instance.waveStarting);
		}
	}
}
