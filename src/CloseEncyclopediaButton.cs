/*
 * Button handlers that close the encyclopedia scroller, or hide its card.
 */
using UnityEngine;

public class CloseEncyclopediaButton : MonoBehaviour {
	public void Close () {
		GameObject obj = GameObject.Find ( "EncyclopediaScroller" );
		// Find returns null when no object has that name, so a missing scroller is skipped.
		if (obj) {
			Destroy(obj);
		}
	}
	
 	public void HideCard() {
		EncyclopediaScroller scroller = (EncyclopediaScroller) FindObjectOfType(typeof( EncyclopediaScroller ));
		if (scroller) {
		    scroller.HideCard();
		}
	}
}
