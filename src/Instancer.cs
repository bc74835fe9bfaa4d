/*
 * Creates one copy of a prefab at start, parents it to this object at local position (0, 0,
 * zOffset) and can deactivate it.
 */
using UnityEngine;

public class Instancer : MonoBehaviour 
{
    [SerializeField]
    private GameObject prefab;

    [SerializeField]
    private bool deactivate;

	[SerializeField]
	private float zOffset = -50;

	void Start ()
    {
        GameObject go = (GameObject)Instantiate(prefab);
        go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, 0, zOffset);
        if (deactivate)
        {
            go.SetActiveRecursively(false);
        }
	}
}
