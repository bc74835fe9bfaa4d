using UnityEngine;

/**
 * A group of levels associated with one "arc", i.e. story, bosses and challenges.
 */
public class LevelGroup: MonoBehaviour
{
	private LevelParameters storyLevel;
	public LevelParameters StoryLevel
	{
		get { return storyLevel; }
	}

	private void Awake()
	{
		// Find child "Story/LevelParameters"
		GameObject storyNode = GameObject.Find(gameObject.name + "/" + LevelCycle.StoryNodeName);
		// Without a Story child, storyNode is null and this throws before the assert runs.
		storyLevel = storyNode.GetComponentInChildren<LevelParameters>();
		AssertUtility.IsValid(storyLevel, gameObject, "storyLevel");
	}
}
