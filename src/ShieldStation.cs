/*
 * Resource satellite type with no members of its own, relying on ResourceSatellite.
 */
using UnityEngine;

public class ShieldStation : ResourceSatellite 
{	
}
