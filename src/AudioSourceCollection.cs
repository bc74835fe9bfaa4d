/*
 * Groups AudioSource variants set in the inspector; Awake reports null entries through
 * AssertUtility.IsValid, and the getters return an entry, or null when the array is empty or the
 * index reaches its length.
 */
using System;
using UnityEngine;

public class AudioSourceCollection : MonoBehaviour {
	
	public AudioSource[] audioSources;
		
	public AudioSource GetRandomSource () {
		
		//if audiosources is empty, return null.
		if (audioSources.Length == 0) {
			return null;
		}
		
		// Three entries give index 0, 1 or 2.
		int index = UnityEngine.Random.Range(0, audioSources.Length);
		return audioSources[index];
	}
	
	public AudioSource GetSource (int index) {
		
		if (audioSources.Length <= index) {
			return null;
		}
		
		return audioSources[index];
	}
	
	void Awake () {
		int counter = 0;
		foreach (AudioSource source in audioSources) {
			AssertUtility.IsValid(source, gameObject, "audioSource[" + counter + "]");
			counter++;
		}
	}
}
