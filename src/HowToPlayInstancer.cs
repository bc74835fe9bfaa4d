/*
 * Creates the how-to-play screen and its notes as inactive children of this object. The notes are
 * placed at z -230 and the screen at -200, so the two are set at different depths.
 */
using UnityEngine;

public class HowToPlayInstancer : MonoBehaviour
{
	[SerializeField]
	private GameObject howToPlayScreen;
	[SerializeField]
	private GameObject howToPlayNotes;
	
	/// <summary>
	/// Each call adds a new pair of copies; IngameMenuControls caches the instancers so that each
	/// panel does this only once.
	/// </summary>
	public void InstantiateHowToPlay()
	{	
		GameObject screen		=	(GameObject) Instantiate(howToPlayScreen);
		screen.transform.parent = this.transform;
		screen.transform.localPosition = new Vector3(screen.transform.localPosition.x,screen.transform.localPosition.y, -200);
		screen.SetActiveRecursively(false);
		
		GameObject notes		=	(GameObject) Instantiate(howToPlayNotes);
		notes.transform.parent = this.transform;
		notes.transform.localPosition = new Vector3(notes.transform.localPosition.x,notes.transform.localPosition.y, -230);
		notes.SetActiveRecursively(false);
	}
}
