/*
 * Serializable data for one encyclopedia card. Its string fields are ids for the image and text,
 * with empty strings as defaults. Its integer fields are the stat measures shown on the card, some
 * of them split by level. The two enums sort a card by its special trait and by its card group.
 */
using UnityEngine;

[System.Serializable]
public class EncyclopediaCardInfo {
    [SerializeField]
    public string imageName = string.Empty;
    [SerializeField]
    public string topTextId = string.Empty;
    [SerializeField]
    public string nameTextId = string.Empty;
    [SerializeField]
    public string descriptionTextId = string.Empty;
    [SerializeField]
    public string briefDescriptionTextId = string.Empty;
    /// <summary>
    /// Health, damage and satellite range each have a base value plus level 2 and level 3 values,
    /// and alien speed has only one value.
    /// </summary>
    [SerializeField]
    public int healthMeasure;
    [SerializeField]
    public int healthMeasureLevel2;
    [SerializeField]
    public int healthMeasureLevel3;
    [SerializeField]
    public int damageMeasure;
    [SerializeField]
    public int damageMeasureLevel2;
    [SerializeField]
    public int damageMeasureLevel3;
    [SerializeField]
    public int alienSpeedMeasure;
    [SerializeField]
    public int satelliteRangeMeasure;
    [SerializeField]
    public int satelliteRangeMeasureLevel2;
    [SerializeField]
    public int satelliteRangeMeasureLevel3;
    [SerializeField]
    public string id = string.Empty; 
    [SerializeField]
    public SpecialType specialType;
    [SerializeField]
    public CardGroup group;

    /// <summary>
    /// Unity stores these enums by their numeric value, so inserting or reordering members changes
    /// what data that is already saved points to.
    /// </summary>
    public enum SpecialType {
        None,
        PhysicalWeapon,
        EnergyWeapon,
        WeaknessEnergy,
        WeaknessPhysical,
        WeaknessAll,
        SupportSatellite,
        Bomb,
        Adam,
        Arielle,
        PlanetHabitat,
        SatelliteHabitat
    }

    /// <summary>
    /// Members are numbered from 0 in the order they are declared.
    /// </summary>
    public enum CardGroup {
        DefenseSatellite,
        WeaponSatellite,
        ResouceSatellite,
        Generator,
        Planet,
        Habitat,
        BrainRider,
        Gorg,
        Sundroid,
    }
}
