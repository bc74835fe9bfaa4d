/*
 * Keeps this component's object from being destroyed when a new scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

	void Awake()
	{
		DontDestroyOnLoad (this);
	}
}
