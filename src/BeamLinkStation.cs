/*
 * A weapon satellite type that adds no behaviour of its own.
 */
using UnityEngine;

public class BeamLinkStation : WeaponSatellite 
{
}
