/*
 * Keeps this object aligned every frame, also in edit mode, with the rotation of the main camera
 * cached at Start.
 */
using UnityEngine;

[ExecuteInEditMode]

public class Billboard : MonoBehaviour {
    private Transform cachedTransform;
    private Transform cachedCameraTransform;

    private void Start() {
        cachedTransform = transform;
        cachedCameraTransform = MainGameLogic.FindMainCamera().transform;
    }

    private void Update() {
        Quaternion cameraRotation = cachedCameraTransform.rotation;
        // Forward becomes the camera's back axis and up the camera's up, so the object lies
        // parallel to the view plane instead of pointing at the camera's position.
        cachedTransform.LookAt(cachedTransform.position + cameraRotation * Vector3.back, cameraRotation * Vector3.up);
    }
}
