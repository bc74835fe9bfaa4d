/*
 * Weapon satellite type that adds no members beyond WeaponSatellite.
 */
using UnityEngine;

public class Sweeper : WeaponSatellite
{
}
