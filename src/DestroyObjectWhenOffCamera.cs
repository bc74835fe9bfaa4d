/*
 * Destroys its game object once no camera renders it anymore.
 */
using UnityEngine;

public class DestroyObjectWhenOffCamera : MonoBehaviour {
    void OnBecameInvisible()
    {
        DestroyObject(this.gameObject);
    }
}
