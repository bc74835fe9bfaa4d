using UnityEngine;

/// <summary>
/// A menu item that opens once the given story level is passed. Until then its collider is off and
/// its text shows the locked colour; an empty level name leaves it open.
/// </summary>
public class MenuItemUnlock : MonoBehaviour
{
	[SerializeField]
	private string unlockingLevel = string.Empty;
	[SerializeField]
	private Color openColor = Color.white;
	[SerializeField]
	private Color lockedColor = Color.gray;

	public Color OpenColor
	{
		get { return openColor; }
	}

	private void Start()
	{
		bool open = unlockingLevel == string.Empty ||
			LevelCycle.Instance.FindLevelByName(unlockingLevel).LevelCompletionState == LevelParameters.LevelCompletionStates.Passed;
		if (collider)
			collider.enabled = open;
		SpriteText text = GetComponentInChildren<SpriteText>();
		if (text)
			text.SetColor(open ? openColor : lockedColor);
	}
}
