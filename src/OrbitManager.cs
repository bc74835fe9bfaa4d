using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An orbit around the habitat with its satellite slots as children. An automatic orbit turns by
/// itself in its CircularOrbit direction, a manual one only when the player drags it, a static one
/// never.
/// </summary>
[RequireComponent(typeof(CircularOrbit))]
public class OrbitManager : MonoBehaviour
{
	public enum OrbitMovementType
	{
		Static,
		Automatic,
		Manual
	}

	public float orbitRadius = 1.0f;
	public OrbitMovementType orbitMovementType = OrbitMovementType.Static;
	/** Degrees per second of an automatic orbit. */
	public float rotationSpeed = 5.0f;

	private List<SatelliteSlot> slots = new List<SatelliteSlot>();
	private CircularOrbit circularOrbit;
	/** True while the player holds the orbit; an automatic orbit waits meanwhile. */
	private bool held = false;

	public List<SatelliteSlot> Slots
	{
		get { return slots; }
	}

	public void HighlightOrbit()
	{
		circularOrbit.Highlight();
	}

	public void UnHighlightOrbit()
	{
		circularOrbit.UnHighlight();
	}

	private void Awake()
	{
		circularOrbit = GetComponent<CircularOrbit>();
		slots.AddRange(GetComponentsInChildren<SatelliteSlot>());
		slots.Sort(delegate (SatelliteSlot a, SatelliteSlot b) { return a.name.CompareTo(b.name); });
	}

	private void ManuallyRotate(float degrees)
	{
		held = true;
		if (orbitMovementType == OrbitMovementType.Manual)
			transform.RotateAround(transform.position, Vector3.up, degrees);
	}

	private void StopManualRotate()
	{
		held = false;
	}

	private void Update()
	{
		if (orbitMovementType != OrbitMovementType.Automatic || held)
			return;

		float direction = circularOrbit.orbitDirection == CircularOrbit.OrbitDirection.clockwise ? 1.0f : -1.0f;
		transform.RotateAround(transform.position, Vector3.up, direction * rotationSpeed * Time.deltaTime);
	}
}
