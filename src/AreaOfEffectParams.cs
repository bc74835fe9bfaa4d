/*
 * Holds the modifiers one area grants and merges many into one set: damage per second and range
 * bonus add up, the speed, damage and weapon boost factors multiply, and weapons count as disabled
 * if any area disables them. Nullify sets the neutral values that this merge starts from.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Describes boost parameters an area of effect may provide
/// </summary>
[System.Serializable]
public class AreaOfEffectParams
{
    // Are weapons turned off inside the area?
    public bool DisableWeaponsInArea
    {
        get { return disableWeaponsInArea; }
        set { disableWeaponsInArea = value; }
    }
    [SerializeField]
    private bool disableWeaponsInArea = false;
    public float WeaponRangeBonusInArea
    {
        get { return weaponRangeBonusInArea; }
        set { weaponRangeBonusInArea = value; }
    }
    [SerializeField]
    private float weaponRangeBonusInArea;
    [SerializeField]
	public Damage damagePerSecondInArea = new Damage();
    public float MovementSpeedFactorInArea
    {
        get { return movementSpeedFactorInArea; }
        set { movementSpeedFactorInArea = value; }
    }
    [SerializeField]
    private float movementSpeedFactorInArea = 1.0f;
    public float DamageFactorInArea
    {
        get { return damageFactorInArea; }
        set { damageFactorInArea = value; }
    }
    [SerializeField]
    private float damageFactorInArea = 1.0f;
    public float BoostWeaponsInArea
    {
        get { return weaponBoostFactorInArea; }
        set { weaponBoostFactorInArea = value; }
    }
    [SerializeField]
    private float weaponBoostFactorInArea = 1.0f;

    /// <summary>
    /// Neutral values: zero for added terms and 1 for multiplied ones, so a nullified set changes
    /// nothing.
    /// </summary>
    public void Nullify()
    {
        damagePerSecondInArea.Physical = 0;
        damagePerSecondInArea.Energy = 0;
        movementSpeedFactorInArea = 1.0f;
        DisableWeaponsInArea = false;
        BoostWeaponsInArea = 1.0f;
        DamageFactorInArea = 1.0f;
        WeaponRangeBonusInArea = 0.0f;
    }

    // Combine effect of multiple areas of effect, so DO NOT
    // call this for a non-empty parameter set, because contents
    // are overwritten!
    public void AssignCumulativeEffect( ICollection<AreaOfEffectParams> areaOfEffects )
    {
        // Because the merge starts from neutral values, an empty collection leaves the set
        // neutral.
        Nullify();
        foreach( AreaOfEffectParams areaOfEffect in areaOfEffects )
        {
            damagePerSecondInArea.Physical += areaOfEffect.damagePerSecondInArea.Physical;
            damagePerSecondInArea.Energy += areaOfEffect.damagePerSecondInArea.Energy;
            BoostWeaponsInArea *= areaOfEffect.BoostWeaponsInArea;
            DamageFactorInArea *= areaOfEffect.DamageFactorInArea;
            WeaponRangeBonusInArea += areaOfEffect.WeaponRangeBonusInArea;
            // Example: two areas with speed factors 0.5 and 0.8 give 0.4, and range bonuses 1 and
            // 2 give 3.
            movementSpeedFactorInArea *= areaOfEffect.movementSpeedFactorInArea;
            // Logical OR: one disabling area is enough, and no later area can turn weapons back
            // on.
            if( areaOfEffect.DisableWeaponsInArea )
                DisableWeaponsInArea = true;
        }
    }
}
