using UnityEngine;

/// <summary>
/// Creates an effect fitting the current graphics quality: prefabsByQuality holds one prefab per
/// quality level, Fastest first; levels past the end use the last one, and an empty entry creates
/// nothing at that level.
/// </summary>
public class QualityDependentCreator : MonoBehaviour
{
	[SerializeField]
	private GameObject[] prefabsByQuality = new GameObject[0];

	public void SpawnInstance(Vector3 position, Quaternion rotation, Transform parent)
	{
		if (prefabsByQuality.Length == 0)
			return;

		GameObject prefab = prefabsByQuality[Mathf.Min((int)QualitySettings.currentLevel, prefabsByQuality.Length - 1)];
		if (prefab)
		{
			GameObject instance = (GameObject)Instantiate(prefab, position, rotation);
			instance.transform.parent = parent;
		}
	}
}
