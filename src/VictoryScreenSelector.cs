using UnityEngine;

/// <summary>
/// Chooses which kind of victory node is to be displayed.
/// </summary>
public class VictoryScreenSelector : MonoBehaviour 
{
    [SerializeField]
    private GameObject storyVictoryNode;

    [SerializeField]
    private GameObject challengeVictoryNode;

    /// <summary>
    /// Runs before the first Update() call.
    /// </summary>
	void Awake ()
    {
        // Only on victory. Otherwise both nodes are kept.
        if (LevelCycle.Instance.ActiveLevelSession.Victory)
        {
            // Destroys the node that does not match the level type, so only one victory node
            // remains.
            if (LevelCycle.Instance.ActiveLevelSession.IsChallenge)
                Destroy(storyVictoryNode);
            else
                Destroy(challengeVictoryNode);
        }
    }
}
