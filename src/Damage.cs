/*
 * A serializable pair of physical and energy damage amounts, plus a weapon type tag used to
 * attribute kills.
 */
using System;
using UnityEngine;

[Serializable]
public class Damage
{
    public enum DamageType
    {
        PhysicalDamage,
        EnergyDamage
    }

    public enum WeaponType
    {
        Undefined,
        BeamLink
    }

    [SerializeField]
    private float physical;

    [SerializeField]
    private float energy;

    public WeaponType weaponType = WeaponType.Undefined;


    public Damage()
    {

    }

    public Damage(WeaponType weaponType)
    {
        this.weaponType = weaponType;
    }

    public float Physical
    {
        get { return physical; }
        set { physical = value; }
    }

    public float Energy
    {
        get { return energy; }
        set { energy = value; }
    }

    public Damage Scaled(float scaleFactor)
    {
        // Only the two amounts are copied, so the result's weaponType is Undefined and callers
        // that need a tag set it afterwards.
        return new Damage {physical = physical*scaleFactor, energy = energy*scaleFactor};
    }
}
