/*
 * Builds the attached scroll list with one numbered item per challenge in the associated group,
 * using the open or locked item prefab, and makes open items load their challenge on tap.
 */
using UnityEngine;

public class ChallengeLevelScrollerControls : MonoBehaviour
{
	/// <summary>
	/// Start reads this, so it must be set before then.
	/// </summary>
	LevelGroup associatedGroup;
	
	UIScrollList    scrollList;
	
	public LevelGroup AssociatedGroup
	{
		get { return associatedGroup; }
		set { associatedGroup = value; }
	}

	void Start ()
	{
		LevelCycle levelCycle = LevelCycle.Instance;
	
		LevelParameters[] challenges = levelCycle.GetLevelChallenges (associatedGroup);
		scrollList = gameObject.GetComponent<UIScrollList> ();
		AssertUtility.IsValid (scrollList, gameObject, "scrollList");
		
		// Incremented before use, so the first item is labelled 1.
		int number = 0;
		foreach (LevelParameters challengeLevel in challenges)
		{
			++number;
		
			GameObject levelChallengeItem = null;
			if (challengeLevel.IsOpen ())
				levelChallengeItem = challengeLevel.levelListItem;
			else
				levelChallengeItem = challengeLevel.lockedLevelListItem;
			AssertUtility.IsValid (levelChallengeItem, gameObject, "levelListItem");
			IUIListObject item = scrollList.CreateItem (levelChallengeItem, number.ToString());
			// An open challenge plays when its item is tapped.
			if (challengeLevel.IsOpen ()) {
				// Each delegate captures its own challenge through this per-iteration local.
				LevelParameters challenge = challengeLevel;
				item.AddInputDelegate (delegate (ref POINTER_INFO ptr) {
					if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
						levelCycle.GoToLevel (challenge);
				});
			}
			
		}
	}
}
