/*
 * Turns mouse and touch input into the in-game actions: placing the selected satellite on a free
 * slot, opening and closing the upgrade menu over a satellite, grabbing and spinning orbit rings,
 * and zooming with the scroll wheel or a pinch. Update runs once per frame and gives each click to
 * only one of these handlers. The clickUsed and useOrbitDragThreshold flags pass decisions between
 * the handlers within a frame. A translucent ghost copy of the selected satellite follows the
 * pointer and snaps onto free slots. The selected orbit and the upgrade target persist across
 * frames until a release or another click clears them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PointerControls : MonoBehaviour {
	[SerializeField] Color ghostColorActive = new Color(0.7f, 1.0f, 0.7f, 1.5f);
	[SerializeField] Color ghostColorInactive = new Color(1.0f, 0.7f, 0.6f, 1.5f);
	/// <summary>
	/// Greatest gap, in world units, between an orbit's radius and the hit point's distance from
	/// the habitat centre for a click to still pick that orbit.
	/// </summary>
	private const float OrbitDistanceLimit = 1.3f;
	/// <summary>
	/// Fixed depth for the upgrade menu in GUI camera space, overriding whatever depth the viewport
	/// projection yields.
	/// </summary>
	private const float UpgradeMenuZ = -500f;
	/// <summary>
	/// When rotationMode equals this value, rotation follows raw mouse deltas with the cursor
	/// hidden and locked, instead of following the absolute pointer position.
	/// </summary>
	private const int RotationModeWheel = 2;
	[SerializeField] GameObject upgradeMenuPrefab;
	[SerializeField] Material ghostMaterial;
	[SerializeField] GameObject rotationHandlePrefab;
	[SerializeField] GameObject rotationLockedPrefab;
	/// <summary>
	/// Last point on the selected orbit, already scaled to the orbit radius, against which the next
	/// frame's rotation angle is measured.
	/// </summary>
	private Vector3 previousRotationPoint = Vector3.zero;
	private OrbitManager[] allLevelsOrbits;
	private Camera gameCamera, guiCamera;
	private bool isDragging = false;
	private Satellite selectedSatellite = null;
	private GameObject orbitsParent;
	private OrbitManager selectedOrbit = null;
	private bool isMovingCamera = false;
	private List<UIButton> guiButtons = new List<UIButton>();
	/// <summary>
	/// Spans the top 15% of the screen once IgnorePointer flips the pointer's y axis.
	/// </summary>
	private Rect ignoreClicksRect;
	private Satellite upgradeTarget;
	private GameObject upgradeMenuClone;
	private int rotationMode = 1;

	public Satellite UpgradeTarget{ get { return upgradeTarget; } }
	
	private Vector3 habitatCenterPoint = Vector3.zero;
	/// <summary>
	/// Finger spacing from the last pinch step; -1 means no pinch is in progress. Update resets it
	/// on any frame without exactly two touches.
	/// </summary>
	private float pinchDistance = -1;
	/// <summary>
	/// Translucent preview of a satellite. It gathers every renderer in the model's hierarchy,
	/// switches them to a blended particle shader and tints them green or red depending on whether
	/// placement is possible.
	/// </summary>
	class GhostSatellite
	{
		public GameObject satellite;
		public bool active;
		public List<Renderer> renderers = new List<Renderer>();
		
		public GhostSatellite(GameObject satellite, bool active, Color color) {
			this.satellite = satellite;
			FindRenderersRecursive(satellite);
			ChangeMaterialsToTransparent();
			ChangeColor(active, color);
			this.active = active;
		}
		
		/// <summary>
		/// Materials are touched only when the state flips, so calling this every frame with an
		/// unchanged state costs nothing.
		/// </summary>
		public void SetActiveColor(bool active, Color color) {
			if (active != this.active) {
				this.active = active;
				ChangeColor(active, color);
			}
		}
		
		void ChangeColor(bool active, Color color) {
			foreach (Renderer r in renderers) {
				Color emisColor = color;
				// These two named parts get hard-coded emission colours instead of the colour
				// passed in.
				if (r.gameObject.name == "GasRocket_dome") {
					if (active) {
						emisColor = new Color32(15,32,15,255);
					} else {
						emisColor = new Color32(32,0,10,255);
					}
				} else if (r.gameObject.name == "Cannon" && active) {
					// Still another special case for cannon. Don't want to add even more
					// colors to Inspector
					emisColor = new Color32(60,255,120,255);
				}
				// Renderer.material gives each renderer its own material instance, so tinting the
				// ghost leaves the prefab's shared material unchanged.
				r.material.SetColor("_EmisColor", emisColor);
			}
		}
		
		void ChangeMaterialsToTransparent() {
			Shader transparentDiffuse = Shader.Find ("Mobile/Particles/VertexLit Blended");
			foreach (Renderer r in renderers) {
				r.material.shader = transparentDiffuse;
			}
		}
		
		/// <summary>
		/// Depth-first walk that collects the object's renderer, then those of all descendants.
		/// </summary>
		void FindRenderersRecursive( GameObject obj ) {
			if (obj.renderer)
				renderers.Add( obj.renderer );
			
			for (int i = 0; i < obj.transform.childCount; ++i) {
				Transform t = obj.transform.GetChild (i);
				FindRenderersRecursive(t.gameObject);
			}
		}
	}
	
	GhostSatellite ghostSatellite = null;
	GameObject rotationHandle;
	GameObject rotationLocked;
	/// <summary>
	/// Set from outside; the button list is rebuilt on the next Update rather than immediately.
	/// </summary>
	bool refreshGuiButtonList = false;
	/// <summary>
	/// Cleared at the start of every Update. Once HandleUpgradeMenu consumes a click, later
	/// handlers in the same frame do not react to it.
	/// </summary>
	bool clickUsed = false;
	
	private void Awake() {
		// Based on the screen size at load time and not recomputed afterwards.
		ignoreClicksRect = new Rect(0,0,Screen.width,0.15f*Screen.height);
	}
	
	private void Start() {
		orbitsParent = AssertUtility.CheckedFind("Environment/Orbits", gameObject, "JoystickControls: Required GameObject 'Environments/Orbits' was not found from hierarchy!");
		AssertUtility.IsValid(ghostMaterial, gameObject, "ghostMaterial");
		rotationHandle = (GameObject) Instantiate( rotationHandlePrefab );
		rotationHandle.GetComponent<PackedSprite>().Hide( true );
		rotationLocked = (GameObject) Instantiate( rotationLockedPrefab );
		rotationLocked.GetComponent<PackedSprite>().Hide( true );
		gameCamera = MainGameLogic.FindMainCamera();
		guiCamera = MainGameLogic.FindGuiCamera();
		// Every orbit under Environment/Orbits is a candidate for click picking and slot
		// highlighting.
		allLevelsOrbits = orbitsParent.GetComponentsInChildren<OrbitManager>();
		
		ClearUpgradeMenu();
	}
	
	public void SetIngameControlsActive() {
		refreshGuiButtonList = true;
	}
	
	private void FindGuiButtons() {
		guiButtons.Clear();
		GameObject mainGui = AssertUtility.CheckedFind("GameLogic", gameObject, "Game logic not found");
		UIButton[] uiButtons = mainGui.GetComponentsInChildren<UIButton>();
		foreach (UIButton b in uiButtons)
			guiButtons.Add( b );
	}
	
	/// <summary>
	/// Hit-tests the pointer against each cached button by projecting its collider's bounding box
	/// corners through the GUI camera into a screen rectangle. The first match returns its name;
	/// with no match the name is empty.
	/// </summary>
	private bool IsGuiButton(Vector3 mousePosition, out string name)
	{
		foreach (UIButton button in guiButtons) {
			if (button && button.collider) {
				Vector3 min = guiCamera.WorldToScreenPoint(button.collider.bounds.min);
				Vector3 max = guiCamera.WorldToScreenPoint(button.collider.bounds.max);
				Rect r = new Rect( min.x, min.y, max.x-min.x, max.y-min.y );
				if (r.Contains(mousePosition)) {
					name = button.name;
					return true;
				}
			}
		}
		name = string.Empty;
		return false;
	}
	
	private void RotateOrbitManually(OrbitManager orbit) {
		Vector3 position;
		// In wheel mode the target is the previous orbit point's screen position nudged by twice
		// this frame's mouse movement, so the locked cursor can still steer the ring.
		if (rotationMode == RotationModeWheel) {
			Vector3 previousScreenPoint = UnityEngine.Camera.main.WorldToScreenPoint( previousRotationPoint );
			float factor = 2.0f;
			position = previousScreenPoint + factor * new Vector3(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"), 0);
		} else {
			position = Input.mousePosition;
		}
		Ray ray = gameCamera.ScreenPointToRay(position);
		RaycastHit hit;
		// Only the background collider layer is tested, so satellites and slots do not block the
		// projection onto the playing plane.
		Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("BackgroundCollider"));
		
		if (!hit.collider)
			return;
		
		// Projects the hit onto the orbit circle: take the direction from the centre and scale it
		// to the radius.
		Vector3 newPoint = hit.point - habitatCenterPoint;
		newPoint.Normalize();
		newPoint *= orbit.orbitRadius;
		float d = Vector3.Distance( newPoint, previousRotationPoint );
		// The chord between the old and new points gives the turned angle, 2·asin(d / 2r). For
		// example, r = 5 and d = 5 give 2·asin(0.5) = 60 degrees.
		float angle = Mathf.Asin( 0.5f * d / orbit.orbitRadius ) * Mathf.Rad2Deg * 2.0f;
		
		Vector3 crossProduct = Vector3.Cross( (newPoint-previousRotationPoint).normalized, newPoint );
		
		// The sign of the cross product's y component tells clockwise from counter-clockwise, so
		// the message receives a signed angle.
		if (crossProduct.y > 0)
			angle = -angle;
		
		orbit.HighlightOrbit();
		orbit.SendMessage("ManuallyRotate", angle );
		// Only manually movable orbits advance the reference point and handle. For other orbits
		// the reference stays at the grab point and the lock icon is shown there.
		if (orbit.orbitMovementType == OrbitManager.OrbitMovementType.Manual) {
			rotationHandle.transform.position = newPoint;
			previousRotationPoint = newPoint;
		}
		else {
			rotationLocked.transform.position = previousRotationPoint;
		}
	}
	
	/// <summary>
	/// Reverses what grabbing an orbit did: hides the weapon ranges of its satellites, removes the
	/// highlight and tells the orbit to stop manual rotation.
	/// </summary>
	private void UnselectOrbit() {
		if (selectedOrbit) {
			List<SatelliteSlot> slots = selectedOrbit.Slots;
			foreach (SatelliteSlot slot in slots) {
				if (slot && slot.GetSatellite())
					slot.GetSatellite().BroadcastMessage("ShowRange", false, SendMessageOptions.DontRequireReceiver);
			}
			
			DisableWeaponsInOrbit( selectedOrbit, false );
			
			selectedOrbit.UnHighlightOrbit();
			selectedOrbit.SendMessage("StopManualRotate");
			selectedOrbit = null;
		}
	}
	
	/// <summary>
	/// Returns the orbit ring nearest the pointer, or null. Also returns the clicked point snapped
	/// onto that ring, or zero when nothing is picked.
	/// </summary>
	private OrbitManager OrbitFromScreenPosition(Vector3 position, out Vector3 positionOnOrbit) {
		Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("BackgroundCollider"));
		OrbitManager orbit = ClickedOrbitRing(hit);
		if (orbit) {
			Vector3 t = hit.point - habitatCenterPoint;
			t.Normalize();
			positionOnOrbit = orbit.orbitRadius * t;
		}
		else {
			positionOnOrbit = Vector3.zero;
		}
		return orbit;
	}
	
	/// <summary>
	/// Compares the hit's distance from the centre with every orbit radius. For example, radii 4
	/// and 6 with a hit at 5.2 give gaps 1.2 and 0.8, so the radius-6 orbit wins. A gap of 1.3 or
	/// more picks nothing.
	/// </summary>
	private OrbitManager ClickedOrbitRing(RaycastHit hit) {
		if (!hit.collider)
			return null;
		
		float d = Vector3.Distance(hit.point, habitatCenterPoint);
		float minimumDistance = 1000000;
		OrbitManager closest = null;
		foreach (OrbitManager om in allLevelsOrbits) {
			float distanceToOrbit = Mathf.Abs( om.orbitRadius - d );
			if (distanceToOrbit < OrbitDistanceLimit && distanceToOrbit < minimumDistance) {
				minimumDistance = distanceToOrbit;
				closest = om;
			}
		}
		
		return closest;
	}
	
	private void HighlightOrbitSlots(bool highlightSlots) {
		foreach (OrbitManager om in allLevelsOrbits) {
			om.BroadcastMessage("HighlightSlot", highlightSlots, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void DisableWeaponsInOrbit(OrbitManager orbit, bool disable) {
	}
	
	/// <summary>
	/// Grabs an orbit on a fresh press, rotates it while it stays selected, and releases it when
	/// the button goes up. The grab and sprite logic is skipped entirely while the camera is
	/// moving.
	/// </summary>
	private void HandleDragging() {
		if (isMovingCamera)
			return;
		
		// Because the else branch clears isDragging on any frame without a fresh unconsumed press,
		// the flag is true only during the press frame. The selected orbit carries the drag from
		// then on.
		if (!isDragging && Input.GetMouseButtonDown(0)) {
			isDragging = true;
		}
		
		if (!clickUsed && Input.GetMouseButtonDown(0)) {
			if (isDragging)
			{
				Vector3 positionOnOrbit;
				OrbitManager orbit = OrbitFromScreenPosition(Input.mousePosition, out positionOnOrbit);
				// An orbit that is already selected is never replaced; a new grab needs a release
				// first.
				if (orbit && !selectedOrbit) {
					if (!upgradeTarget) {
						ShowRanges(orbit);
					}
					DisableWeaponsInOrbit( orbit, true );
					selectedOrbit = orbit;
					previousRotationPoint = positionOnOrbit;
				}
			}
		}
		else {
			isDragging = false;
		}
		
		if (Input.GetMouseButtonUp(0)) {
			UnselectOrbit();
		}
		
		// In threshold mode the ring does not turn until the pointer has moved more than one world
		// unit along the orbit. Crossing that distance switches to normal rotation, closes the
		// upgrade menu and shows the ranges.
		if (selectedOrbit && useOrbitDragThreshold)
		{
			Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("BackgroundCollider"));
			if (hit.collider) {
				Vector3 newPoint = hit.point - habitatCenterPoint;
				newPoint.Normalize();
				newPoint *= selectedOrbit.orbitRadius;
				if (Vector3.Distance(newPoint, previousRotationPoint) > 1.0f)
				{
					useOrbitDragThreshold = false;
					ClearUpgradeMenu();
					ShowRanges(selectedOrbit);
				}
			}
		}
		// The handle or lock sprite is shown only while rotation is actually running; otherwise
		// both are hidden and a wheel-mode cursor is restored.
		if (selectedOrbit && !useOrbitDragThreshold)
		{
			RotateOrbitManually( selectedOrbit );
			if (selectedOrbit.orbitMovementType == OrbitManager.OrbitMovementType.Manual) {
				rotationHandle.GetComponent<PackedSprite>().Hide( false );
			}
			else {
				rotationLocked.GetComponent<PackedSprite>().Hide( false );
			}
			if (rotationMode == RotationModeWheel) {
				Screen.showCursor = false;
				Screen.lockCursor = true;
			}
		}
		else {
			rotationHandle.GetComponent<PackedSprite>().Hide( true );
			rotationLocked.GetComponent<PackedSprite>().Hide( true );
			if (rotationMode == RotationModeWheel) {
				Screen.showCursor = true;
				Screen.lockCursor = false;
			}
		}
	}
	
	void ShowRanges( OrbitManager orbit ) {
		List<SatelliteSlot> slots = orbit.Slots;
		foreach (SatelliteSlot slot in slots) {
			if (slot && slot.GetSatellite())
				slot.GetSatellite().BroadcastMessage("ShowRange", true, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void ClearUpgradeMenu() {
		upgradeTarget = null;
		if (upgradeMenuClone) {
			GameObject.Destroy( upgradeMenuClone );
		}
	}

	/// <summary>
	/// Cancels satellite placement: removes the slot highlights, sends ClearSelectedSatellite to
	/// this object's components and destroys the ghost.
	/// </summary>
	private void ClearSelection() {
		HighlightOrbitSlots(false);

		SendMessage("ClearSelectedSatellite");
		
		selectedSatellite = null;
		if (ghostSatellite != null) {
			GameObject.Destroy(ghostSatellite.satellite);
			ghostSatellite = null;
		}
	}
	
	private bool IgnorePointer() {
		// Mouse y grows upward while Rect space is read with y growing downward here, hence the
		// flip.
		Vector3 mp = new Vector3(Input.mousePosition.x, Screen.height-Input.mousePosition.y, Input.mousePosition.z);
		return ignoreClicksRect.Contains( mp );
	}
	
	/// <summary>
	/// Clicking a satellite, or a slot holding one, opens its upgrade menu and arms the drag
	/// threshold so the same press can still turn its orbit. Clicking the current target again
	/// closes the menu.
	/// </summary>
	private void HandleOpenUpgradeMenu() {
		if (Input.GetMouseButtonDown(0)) {
			Satellite satellite = SatelliteFromScreenPosition( Input.mousePosition );
			if (satellite) {
				if (satellite != upgradeTarget) {
					ClearSelection();
					SelectUpgradeTarget( satellite );
					useOrbitDragThreshold = true;
				}
				else {
					ClearUpgradeMenu();
				}
			}
		}
	}

	/// <summary>
	/// A slot hit resolves to the satellite built on it. Any other hit, or a miss, returns null.
	/// </summary>
	private Satellite SatelliteFromScreenPosition(Vector3 position) {
		Ray ray = gameCamera.ScreenPointToRay(position);
		RaycastHit hit;
		Physics.Raycast(ray, out hit, 100);
		
		if (hit.collider) {
			Satellite satellite = hit.collider.gameObject.GetComponent<Satellite>();
			if (!satellite && hit.collider.gameObject.GetComponent<SatelliteSlot>())
			{
				GameObject sat = hit.collider.gameObject.GetComponent<SatelliteSlot>().GetSatellite();
				if (sat) {
					satellite = sat.GetComponent<Satellite>();
				}
			}
			return satellite;
		}

		return null;
	}

	private void HandlePlaceSatellite() {
		if (selectedSatellite) {
			string name;
			// Placement fires on a press, or on a release away from GUI buttons, so a satellite
			// can be dropped either by clicking a slot or by dragging onto it.
			if (Input.GetMouseButtonDown(0) || ( !IsGuiButton(Input.mousePosition,out name) && Input.GetMouseButtonUp(0))) {
				
				Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				Physics.Raycast(ray, out hit, 100);
				
				if (hit.collider && selectedSatellite) {
					SatelliteSlot newSatelliteSlot = hit.collider.gameObject.GetComponent<SatelliteSlot>();
					if (newSatelliteSlot && newSatelliteSlot.IsFree()) {
						BuildSelectedSatellite(newSatelliteSlot);
						ClearSelection();
						// When placement came from a press, that same press can go on to turn the
						// orbit under the pointer, gated by the drag threshold.
						if (Input.GetMouseButtonDown(0))
						{
							StartOrbitDragWithThreshold();
						}
					}
					else {
						// Hitting anything other than a free slot cancels the selection, while
						// hitting nothing keeps it.
						ClearSelection();
					}
				}
			}
		}
	}
	
	private void SelectUpgradeTarget(Satellite satellite) {
		upgradeTarget = satellite;
		Debug.Log( "Selected satellite for upgrade: " + upgradeTarget.name );
		
		if (upgradeMenuClone) {
			GameObject.Destroy( upgradeMenuClone );
		}
		
		upgradeMenuClone = (GameObject) Instantiate( upgradeMenuPrefab, Vector3.zero, Quaternion.identity );
		
		// Projects a point half a unit above the satellite from the game camera's viewport into
		// the GUI camera's world, so the menu appears over the satellite on screen.
		Vector3 p = guiCamera.ViewportToWorldPoint( gameCamera.WorldToViewportPoint( satellite.transform.position + 0.5f * Vector3.up ) );
		p.z = UpgradeMenuZ;
		upgradeMenuClone.transform.position = p;
	}
	
	void HandleZooming() {
		Vector3 screenPoint = Input.mousePosition;
		float axis = Input.GetAxis("Mouse ScrollWheel");
		
		if (Input.touchCount == 2) {
			float dist = Vector2.Distance( Input.touches[0].position, Input.touches[1].position );
			Debug.Log( dist );
			// The first two-touch frame only records the finger spacing. Later frames turn spacing
			// changes over 10 pixels into a scroll amount. For example, 200 to 250 gives 2.2 × 50
			// / 200 = 0.55.
			if (pinchDistance > 10.0f) {
				if (Mathf.Abs(dist - pinchDistance) > 10.0f) {
					axis = 2.2f*(dist-pinchDistance)/pinchDistance;
					pinchDistance = dist;
				}
			}
			else {
				pinchDistance = dist;
			}
			screenPoint = 0.5f * (Input.touches[0].position + Input.touches[1].position);
		}
		
		if (axis != 0) {
			var ray = gameCamera.ScreenPointToRay(screenPoint);
			RaycastHit hit;
			Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("BackgroundCollider"));

            if (hit.collider)
            {
				ClearUpgradeMenu();
				// The scroll amount is negated before it reaches the camera, and zooming only
				// happens when the pointer is over the background.
				gameCamera.GetComponent<CameraController>().ChangeRelativeHeight(-axis, hit.point);
            }
		}
	}
	
	private void BuildSelectedSatellite(SatelliteSlot slotToBuild) {
		BuildBayManager bbm = GetComponent<BuildBayManager>();
		if (slotToBuild) {
			bbm.BuildSelectedSatellite( slotToBuild );
		}
	}

	IEnumerator ClearSelectionCoroutine() {
		// Yielding 0 defers the rest to the next frame.
		yield return 0;
		ClearSelection();
	}

	/// <summary>
	/// A non-instant bomb skips ghost placement: it is built at once four units above the centre.
	/// Every other satellite gets the slot highlights and a ghost that follows the pointer.
	/// </summary>
	void SatelliteSelected(Satellite satellite) {
		if (satellite is BombSatellite) {
			// not instant bomb
			if (!( (BombSatellite)satellite ).InstantExplosion) {
				BuildBayManager bbm = GetComponent<BuildBayManager>();
				Vector3 bombPosition = habitatCenterPoint + new Vector3(0, 4.0f, 0);
				bbm.BuildBomb(satellite, bombPosition);

				// Clear selection at the end of the frame.... Because creation of a bomb
				// doesn't seem to show GUI correctly when selection is cleared right
				// after accepting the FingerOption, otherwise.
				StartCoroutine(ClearSelectionCoroutine());
				return;
			}
		}

		HighlightOrbitSlots(true);
		ClearUpgradeMenu();

		selectedSatellite = satellite;
		
		if (ghostSatellite != null)
			GameObject.Destroy(ghostSatellite.satellite);
		
		// The ghost is created far away so it stays out of view until Update moves it under the
		// pointer.
		Vector3 hidePos = new Vector3(100000,0,0);
		GameObject ghost = (GameObject) GameObject.Instantiate(selectedSatellite.Model, hidePos, new Quaternion() );
		
		GameObject muzzle = TransformUtility.FindChildRecursive( ghost, "Muzzle" );
		if (muzzle) {
			// Destroy takes effect only at the end of the frame, so children are detached first to
			// leave the ghost's hierarchy immediately. In the SpaceRay loop this is also what lets
			// childCount fall and the loop end.
			muzzle.transform.parent = null;
			GameObject.Destroy( muzzle );
		}
		
		GameObject spaceRay = TransformUtility.FindChildRecursive( ghost, "SpaceRay" );
		if (spaceRay) {
			while (spaceRay.transform.childCount > 0) {
				GameObject go = spaceRay.transform.GetChild(0).gameObject;
				go.transform.parent = null;
				GameObject.Destroy( go );
			}
		}
		
		// Range indicators are copied from the selected satellite and scaled to the current range.
		// An AreaOfEffect range, when present, overrides any weapon range.
		for (int i = 0; i < selectedSatellite.transform.childCount; ++i) {
			Transform child = selectedSatellite.transform.GetChild( i );
			if (child.name.Contains("RangeIndicator")) {
				GameObject rangeCircle = (GameObject) GameObject.Instantiate( child.gameObject, hidePos, new Quaternion() );
				rangeCircle.transform.parent = ghost.transform;
				WeaponController wc = selectedSatellite.GetComponent<WeaponController>();
				if (wc) {
					float scale = wc.weapon.CurrentRange;
					rangeCircle.transform.localScale = new Vector3(scale, 1, scale);
				}
				else
				{
					Weapon weapon = selectedSatellite.GetComponent<Weapon>();
					if (weapon) {
						float scale = weapon.CurrentRange;
						rangeCircle.transform.localScale = new Vector3(scale, 1, scale);
					}
				}
				AreaOfEffect aoe = selectedSatellite.GetComponent<AreaOfEffect>();
				if (aoe) {
					float scale = aoe.Range;
					rangeCircle.transform.localScale = new Vector3(scale, 1, scale);
				}
			}
		}

		ghostSatellite = new GhostSatellite(ghost, false, ghostColorInactive);
	}
	
	void HandleUpgradeMenu() {
		if (upgradeMenuClone && upgradeTarget) {
			Vector3 p = guiCamera.ViewportToWorldPoint( gameCamera.WorldToViewportPoint( upgradeTarget.transform.position + 0.5f * Vector3.up ) );
			p.z = UpgradeMenuZ;
			upgradeMenuClone.transform.position = p;
		}
		
		if (Input.GetMouseButtonDown(0)) {
			UIButton hitButton = null;
			
			// The click is tested against the GUI camera first. Any collider hit there marks the
			// click used, so the world handlers ignore it.
			Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit, 600);
			
			if (hit.collider) {
				hitButton = hit.collider.gameObject.GetComponent<UIButton>();
				clickUsed = true;
			}
			
			if (!hitButton) {
				Satellite satellite = SatelliteFromScreenPosition( Input.mousePosition );
				// Clicking the upgraded satellite again closes the menu but still lets the press
				// turn its orbit once the threshold is passed. Clicking anywhere else just closes
				// the menu.
				if (satellite == upgradeTarget) {
					ClearUpgradeMenu();
					clickUsed = true;
					StartOrbitDragWithThreshold();
				}
				else {
					ClearUpgradeMenu();
					clickUsed = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Selects the orbit under the pointer in threshold mode, so small pointer jitter after a click
	/// does not rotate the ring.
	/// </summary>
	private void StartOrbitDragWithThreshold() {
		Vector3 positionOnOrbit;
		OrbitManager orbit = OrbitFromScreenPosition(Input.mousePosition, out positionOnOrbit);
		if (orbit) {
			useOrbitDragThreshold = true;
			selectedOrbit = orbit;
			previousRotationPoint = positionOnOrbit;
		}
	}
	
	private bool useOrbitDragThreshold = false;
	
	// Update is called once per frame
	void Update () {
		// Reset before the control gate, so no stale consumption survives into a frame.
		clickUsed = false;
		
		if (!GameTime.AllowControl)
			return;
		
		// Checked before any early return, so a release always disarms threshold mode.
		if (Input.GetMouseButtonUp(0))
		{
			useOrbitDragThreshold = false;
		}
		
		if (refreshGuiButtonList) {
			FindGuiButtons();
			refreshGuiButtonList = false;
		}

		string guiButtonName;

		// A press on a GUI button is left to the button. Only the pause button additionally clears
		// the menu and the placement.
		if (Input.GetMouseButtonDown(0) && IsGuiButton(Input.mousePosition, out guiButtonName)) {
			if (guiButtonName == "PauseButton") {
				ClearUpgradeMenu();
				ClearSelection();
			}
			return;
		}
		
		// Two touches mean a pinch. Any orbit drag is dropped and nothing else runs this frame.
		if (Input.touchCount == 2) {
			if (selectedOrbit) {
				UnselectOrbit();
			}
			HandleZooming();
			return;
		}
		pinchDistance = -1;
		
		if (upgradeTarget) {
			HandleUpgradeMenu();
		}
		else if (upgradeMenuClone) {
			ClearUpgradeMenu();
		}
		
		// Placement has priority: while a satellite is selected, clicks neither open upgrade menus
		// nor grab orbits.
		if (!selectedSatellite && !clickUsed) {
			HandleOpenUpgradeMenu();
		}
		
		if (selectedSatellite) {
			HandlePlaceSatellite();
		}
		else {
			HandleDragging();
			// Zoom
			HandleZooming();
		}
		

		// Right-button release cancels both the upgrade menu and satellite placement.
		if (Input.GetMouseButtonUp(1)) {
			if (upgradeTarget) {
				ClearUpgradeMenu();
			}
			if (selectedSatellite) {
				ClearSelection();
			}
		}
		

		
		if (ghostSatellite != null) {
			Vector3 mousePosition = Input.mousePosition;
			var ray = gameCamera.ScreenPointToRay(mousePosition);
			
			// Plane through the origin with its normal pointing down; the ghost sits where the
			// pointer ray meets it.
			var plane = new Plane(new Vector3(0, -1, 0), new Vector3(0, 0, 0));
			var hitdist = 0.0f;
			plane.Raycast(ray, out hitdist);
			var point = ray.GetPoint(hitdist);
			
			ghostSatellite.satellite.transform.position = point;
			
			RaycastHit hit;
			Physics.Raycast(ray, out hit, 100);
			
			bool activeCase = false;
			// The ghost snaps onto a free slot under the pointer and turns active. Otherwise it
			// stays on the plane with the inactive colour.
			if (hit.collider && selectedSatellite) {
				SatelliteSlot newSatelliteSlot = hit.collider.gameObject.GetComponent<SatelliteSlot>();
				if (newSatelliteSlot != null && newSatelliteSlot.IsFree()) {
					// put ghost flat on slot
					ghostSatellite.satellite.transform.position = hit.collider.gameObject.transform.position;
					activeCase = true;
				}
			}
			ghostSatellite.SetActiveColor(activeCase, activeCase ? ghostColorActive : ghostColorInactive);
		}
	}
}
