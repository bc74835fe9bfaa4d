using UnityEngine;

public class CameraController : MonoBehaviour
{
	
	private const float CameraTurningSpeed = 5.0f;
	private const float CameraZoomSpeed = 5.0f; // how fast we reach zoom targets
	private const float CameraZoomCloseup = 5.0f; // used for testing the minimum height the camera is allowed to be zoomed to
	private Vector3 lookAtTargetPoint = Vector3.zero;  //where the camera is looking, this is where it will reside when fully zoomed in
	
	private Vector3 currentLookAtPoint = Vector3.zero; //this is the current point the camera is looking at.
	
	private Vector3 originalPosition = Vector3.zero; // this is the camera position when we start the game.
	
	private Vector3 originalCameraUpDirection = Vector3.zero; //this is the up direction from the original starting position. used to orient the camera at all times
	
	private Vector3 cameraOffsetDirection = Vector3.zero; // this is the normalized direction from the origin of the world to the camera position
	
	private Vector3 cameraTargetPosition = Vector3.zero; // the target camera position to adjust to
	
	private Vector3 topCameraPosition;
	private Vector3 topCameraLookAtPosition;
	
	// 0 represents normal camera, 1 represents top camera
	private float relativeHeight;
	private float maxOrbitRadius;
	
	private bool useTopCamera = false;
	private bool manualZoomUsed = false;
	
	private Vector3 previousZoomPosition;
	
	public void ResetZoom()
	{
		manualZoomUsed = false;
		if (useTopCamera) {
			cameraTargetPosition = topCameraPosition;
			lookAtTargetPoint = topCameraLookAtPosition;
			relativeHeight = 1.0f;
		} else {
			cameraTargetPosition = originalPosition;
			lookAtTargetPoint = Vector3.zero;
			relativeHeight = 0.0f;
		}
	}
	
	public void ToggleCamera()
	{
		// After a manual zoom, the first toggle only resets the zoom and keeps the current view.
		if (!manualZoomUsed) {
			useTopCamera = !useTopCamera;
		}
		
		ResetZoom();
	}
	
	public void ChangeRelativeHeight(float change, Vector3 zoomPoint)
	{
		manualZoomUsed = true;
		float oldRelativeHeight = relativeHeight;
		// relativeHeight stays in [-2, 1]. From 0 to 1 it blends the normal view into the top
		// view, and below 0 it zooms toward the picked point.
		relativeHeight = Mathf.Clamp(relativeHeight + change, -2.0f, 1.0f);
		
		if (relativeHeight >= 0.0f) {
			cameraTargetPosition = Vector3.Lerp(originalPosition, topCameraPosition, relativeHeight);
			lookAtTargetPoint = Vector3.Lerp(Vector3.zero, topCameraLookAtPosition, relativeHeight);
		} else {
			
			Vector3 zoomRadius = zoomPoint;
			// Keeps the zoom target within the outermost orbit.
			if (zoomPoint.magnitude > maxOrbitRadius) {
				zoomRadius = maxOrbitRadius * zoomPoint.normalized;
			}
			
			Vector3 zoomoutPosition = new Vector3(7.0f * cameraOffsetDirection.x, CameraZoomCloseup * 1.1f, 7.0f * cameraOffsetDirection.z);
			
			// When zooming out, the target drifts from the previous zoom point back toward
			// zoomoutPosition instead of following the new pick.
			if (change > 0.0f) {
				zoomRadius = Vector3.Lerp(zoomoutPosition, previousZoomPosition, -0.5f * relativeHeight);
			}
			
			// Once fully zoomed in at -2, further zoom-in input leaves the targets alone, so the
			// camera does not jump to a new point.
			if (oldRelativeHeight > -2.0f || change > 0.0f) {
				previousZoomPosition = zoomRadius;
				Vector3 targetPos = zoomRadius + zoomoutPosition;
				// -0.5 * relativeHeight maps -2..0 to 1..0. For example, -1 gives a halfway blend.
				cameraTargetPosition = Vector3.Lerp(originalPosition, targetPos, -0.5f * relativeHeight);
				lookAtTargetPoint = Vector3.Lerp(Vector3.zero, zoomRadius, -0.5f * relativeHeight);
			}
		}
	}

	private Transform skyboxCameraTransform;
	private Quaternion skyboxRotation;
	private Transform cachedTransform;
	
	void Awake()
	{
		cachedTransform = transform;
	}

	// Use this for initialization
	void Start()
	{
		skyboxCameraTransform = transform.FindChild("SkyboxCamera");
		if (skyboxCameraTransform) {
			// Stores the skybox rotation relative to the camera, so Update can reapply it after
			// every turn.
			skyboxRotation = skyboxCameraTransform.rotation * Quaternion.Inverse(cachedTransform.rotation);
			// Unparented so the skybox camera turns with this camera but does not move with it.
			skyboxCameraTransform.parent = transform.parent;
			skyboxCameraTransform.gameObject.AddComponent<SkyboxAnimator>();
		}
		
		// the current position of the game object should be where it is starting at when the game starts and is set in the editor
		originalPosition =  camera.gameObject.transform.position;

		cameraTargetPosition = camera.gameObject.transform.position;
		
		Vector3 originalViewDirection = (currentLookAtPoint - originalPosition).normalized;
		
		Vector3 originalZDirection = (Vector3.Cross(originalViewDirection, new Vector3(0.0f, 1.0f, 0.0f))).normalized;
		
		originalCameraUpDirection = (Vector3.Cross(originalZDirection, originalViewDirection)).normalized;
			
		
		// this is the projection of the original position onto the xz plane.
		cameraOffsetDirection = (new Vector3(originalPosition.x, 0.0f, originalPosition.z)).normalized;
		
		Vector3 cameraHorizontalDirection = (new Vector3(originalViewDirection.x, 0.0f, originalViewDirection.z)).normalized;
		
		GameObject environments = AssertUtility.CheckedFind("Environment/Orbits", gameObject, "JoystickControls: Required GameObject 'Environments/Orbits' was not found from hierarchy!"); 
		OrbitManager[] orbitManagers =  environments.GetComponentsInChildren<OrbitManager>();
		
		// Figure out how big the orbits are
		float originalHeight = 0.0f;
		// With no orbits, maxOrbitRadius stays 0.
		foreach (OrbitManager om in orbitManagers) {
			float t = om.orbitRadius;
			if (t > originalHeight) {
				originalHeight = t;
			}
		}
		maxOrbitRadius = originalHeight;
		
		//The height of the screen at the point the ship is shot        .
		float planeAtHeight = originalHeight * 0.145f;  //hand tuning this till it looked good on the iPad
		
		float originalTargetHeight = originalHeight + planeAtHeight;
		
		// If we moved the camera straight up this is how high we would be positioned to perfectly frame:
		float topHeight = originalTargetHeight / Mathf.Tan(0.5f * Mathf.Deg2Rad * camera.fieldOfView);
		topHeight = topHeight * 1.34f;
		
		topCameraPosition = new Vector3(0, topHeight, 0) + (planeAtHeight * 1.22f) * cameraHorizontalDirection;
		topCameraLookAtPosition = new Vector3(topCameraPosition.x, 0, topCameraPosition.z);
	}
	
	void Update()
	{
		// Eases by a fixed fraction each frame. Lerp clamps t, so a delta of 0.2s or more snaps
		// straight to the target.
		currentLookAtPoint = Vector3.Lerp(currentLookAtPoint, lookAtTargetPoint, GameTime.RealTimeDelta * CameraZoomSpeed);
		
		cachedTransform.position = Vector3.Lerp(cachedTransform.position, cameraTargetPosition, GameTime.RealTimeDelta * CameraZoomSpeed);
		cachedTransform.LookAt(currentLookAtPoint, originalCameraUpDirection);
		
		if (skyboxCameraTransform) {
			skyboxCameraTransform.rotation = skyboxRotation * cachedTransform.rotation;
		}
	}
}
