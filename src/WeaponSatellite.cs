/*
 * Satellite subtype for weapons, with no members of its own.
 */
using UnityEngine;

public class WeaponSatellite : Satellite
{
}
