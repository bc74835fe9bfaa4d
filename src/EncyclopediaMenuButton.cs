/*
 * Spawns a copy of the encyclopedia scroller prefab when OpenEncyclopedia runs and names the new
 * object EncyclopediaScroller.
 */
using UnityEngine;

public class EncyclopediaMenuButton : MonoBehaviour
{
    [SerializeField]
	private GameObject encyclopediaScrollerPrefab;

	private void OpenEncyclopedia()
	{
		GameObject encyclopedia = (GameObject) Instantiate(encyclopediaScrollerPrefab);
		encyclopedia.name = "EncyclopediaScroller";
	}
}
