/*
 * Lets a destroyed alien release new aliens along its path. For each configured entry, it asks the
 * navigator's host wavelet to spawn the prefab at the navigator's current time plus the entry's
 * offset; for example, 12 plus -1.5 gives 10.5. Nothing spawns when no host wavelet is set.
 */
using UnityEngine;


[System.Serializable]
public class SpawnOnDestructParams
{
    [SerializeField]
    private GameObject prefabToSpawn;

    [SerializeField]
    private float splineTimeOffset;

    public GameObject PrefabToSpawn
    {
        get
        {
            return prefabToSpawn;
        }
    }

    public float SplineTimeOffset
    {
        get
        {
            return splineTimeOffset;
        }
    }
}

public class SpawnerOnDestruct : MonoBehaviour
{
    [SerializeField]
    private SpawnOnDestructParams[] spawnParams;

    private void OnDestruct()
    {
        AlienNavigator navigator = GetComponent<AlienNavigator>();

        if (navigator.hostWavelet)
        {
            foreach (SpawnOnDestructParams param in spawnParams)
            {
                navigator.hostWavelet.CustomSpawn(param.PrefabToSpawn, navigator.NavigationTime + param.SplineTimeOffset);
            }
        }
    }
}
