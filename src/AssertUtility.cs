/*
 * Runtime checks that report failures through Error, which logs to the Unity console and, for the
 * first failure only, asks the user to continue or quit. The Check overloads, IsValid and
 * CheckedFind all end in Error, and those given a host GameObject prefix the message with its full
 * hierarchy name from TransformUtility.ComposeFullName.
 */
using UnityEngine;

public class AssertUtility : MonoBehaviour {
	/// <summary>
	/// Static and never reset in this class, so once the first prompt is answered every later Error
	/// in the running program only logs.
	/// </summary>
	private static bool ignoreErrors = false;
	
	/*
	 * Contains assert utility methods for debugging and safe programming
	 */
	public static void Check(bool condition, string errorMessage, GameObject hostObject) {
		if (!condition) {
			// A null host, as passed by the two-argument overload, skips the prefix.
			if (hostObject) {
				errorMessage = "Error in:'" + TransformUtility.ComposeFullName(hostObject) + "' " +  errorMessage;
			}
			Error(errorMessage);
		}
	}
	
	public static void Check(bool condition, string errorMessage) {
		Check(condition, errorMessage, null);
	}
	
	public static void Check(Object objectToCheck, string errorMessage) {
		if (!objectToCheck) {
			Error(errorMessage);
		}
	}
	
	public static void IsValid(Object objectToCheck, GameObject errorParent, string variableNameForError) {
		Check(objectToCheck, "'" + variableNameForError + "' is not valid", errorParent);
	}
	
	public static void Error(string errorMessage) {
		
		Debug.LogError(errorMessage);

		
		if (!ignoreErrors) {
			bool okPressed = MessageBox.ShowOkCancel(errorMessage + "\n\nPress Ok to continue, Cancel to quit");
	
			// Quit is only requested here and the method carries on, so ignoreErrors is still set
			// and no further prompts follow.
			if (!okPressed) {
				//quit the game
				Application.Quit();
			}
	
			//since ok was pressed proceed with errors
			ignoreErrors = true;
		}
	}
	
	public static void Warning(string warningMessage){
		Debug.LogWarning(warningMessage);
	}

	public static GameObject CheckedFindFromHierarchy(string gameObjectName, GameObject hostGameObject) {
		return CheckedFind(gameObjectName, hostGameObject, "GameObject '" + gameObjectName + "' was no found from hierarcy");
	}
	
	public static GameObject CheckedFind(string gameObjectName, GameObject hostObject, string errorStr) {
		GameObject gameObject = GameObject.Find(gameObjectName);
	
		if (!gameObject) {
			Error("GameObject CheckedFind failed. Searched for :'" + gameObjectName + "' Called from: '" + TransformUtility.ComposeFullName(hostObject) + "' Error details: " + errorStr);
			// Error does not throw, so callers still receive null and must handle it.
			return null;
		}
	
		return gameObject;
	}
}
