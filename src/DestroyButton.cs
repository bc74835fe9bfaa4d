/*
 * Destroys its own object when ExitMenu runs.
 */
using UnityEngine;

public class DestroyButton : MonoBehaviour {

	void ExitMenu()
	{
		Destroy(gameObject);
	}	
}
