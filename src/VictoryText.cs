/*
 * Keeps the object and instantiates the prefab only when the session outcome matches
 * showOnVictory. A true flag wants victory and a false flag wants defeat. On any mismatch the
 * object destroys itself.
 */
using UnityEngine;

/// <summary>
/// Chooses which victory text or game over text to instantiate
/// </summary>
public class VictoryText : MonoBehaviour
{
	[SerializeField]
	private GameObject prefabToInstantiate;

	[SerializeField]
	private bool showOnVictory = true;
	
	void Start()
	{
	  if(showOnVictory)
	    {
	        if (LevelCycle.Instance.ActiveLevelSession.Victory)
	        {
	            if(prefabToInstantiate)
	                Instantiate(prefabToInstantiate);
	        }
	        else
	        {
	            Destroy(gameObject);
	        }
	    }
	    else
	    {
            // In defeat mode the object removes itself on victory.
            if (LevelCycle.Instance.ActiveLevelSession.Victory) 
	            Destroy(gameObject);
	        else
	        {
	            if(prefabToInstantiate)
	                Instantiate(prefabToInstantiate);
	        }
	    }
	}
}
