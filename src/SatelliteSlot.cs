using UnityEngine;

/// <summary>
/// A place on an orbit that holds at most one satellite, which becomes its child.
/// </summary>
public class SatelliteSlot : MonoBehaviour
{
	private GameObject satellite;

	public GameObject GetSatellite()
	{
		return satellite;
	}

	public void SetSatellite(GameObject satellite)
	{
		this.satellite = satellite;
		if (satellite)
		{
			satellite.transform.parent = transform;
			satellite.transform.localPosition = Vector3.zero;
			Satellite satelliteComponent = satellite.GetComponent<Satellite>();
			if (satelliteComponent)
				satelliteComponent.SetSatelliteSlot(this);
		}
	}

	public bool IsFree()
	{
		return !satellite;
	}

	/** Shows the slot's marker while building, on free slots only. */
	private void HighlightSlot(bool highlight)
	{
		PackedSprite marker = GetComponent<PackedSprite>();
		if (marker)
			marker.Hide(!(highlight && IsFree()));
	}
}
