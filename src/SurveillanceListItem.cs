/*
 * Holds the alien prefab that a surveillance list entry stands for and exposes it read-only.
 */
using UnityEngine;

public class SurveillanceListItem : MonoBehaviour {
    [SerializeField] Alien assignedAlienPrefab;

    public Alien AssignedAlienPrefab {
        get { return assignedAlienPrefab; }
    }

    void Start() {
        ;
    }
}
