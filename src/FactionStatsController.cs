/*
 * Fills the stat panel of an encyclopedia card, with one layout for aliens and one for satellites.
 * Each FactionStat row draws stars, and the type and weakness rows show localized, tinted text.
 * ShowAlienStats and ShowSatelliteStats each switch rows on and off before drawing. Calls can
 * therefore alternate between the two without any state left from the previous card type.
 */
using UnityEngine;

public class FactionStatsController : MonoBehaviour
{	
	#region inspector
	
	[SerializeField]	private FactionStat healthStat;
	[SerializeField]	private FactionStat damageStat;
	[SerializeField]	private FactionStat rangeStat;
	[SerializeField]	private FactionStat speedStat;
	
	[SerializeField]	private GameObject typeStat;
	[SerializeField]	private GameObject weaknessStat;
	
	[SerializeField]	private Color EnergyWeaponColor =	Color.white;
	[SerializeField]	private Color PhysicalWeaponColor =	Color.white;
	[SerializeField]	private Color SupportSatelliteColor =	Color.white;
	[SerializeField]	private Color BombColor =	Color.white;
	[SerializeField]	private Color EnergyWeaknessColor =	Color.white;
	[SerializeField]	private Color PhysicalWeaknessColor =	Color.white;
	
	#endregion inspector
	
	/// <summary>
	/// Speed and weakness belong only to aliens, so they are hidden on creation, before a card type
	/// can be shown.
	/// </summary>
	private void Awake()
	{
		AssertUtility.IsValid(rangeStat, gameObject,"rangeStat");
		AssertUtility.IsValid(speedStat, gameObject, "speedStat");
		AssertUtility.IsValid(weaknessStat, gameObject, "weaknessStat");
		AssertUtility.IsValid(typeStat, gameObject, "typeStat");
		AssertUtility.IsValid(healthStat, gameObject, "healthStat");
		AssertUtility.IsValid(damageStat, gameObject, "damageStat");
		
		speedStat.gameObject.SetActiveRecursively(false);
		weaknessStat.SetActiveRecursively(false);
		
	}
	
	/// <summary>
	/// Aliens show speed, damage and health as alien stars plus a weakness line, while range and
	/// type are hidden. The weakness text comes from the card's special type; any other special
	/// type clears the text instead of leaving the previous card's value.
	/// </summary>
	public void ShowAlienStats (EncyclopediaCardInfo cardInfo)
	{
		speedStat.gameObject.SetActiveRecursively(true);
		weaknessStat.SetActiveRecursively(true);
		rangeStat.gameObject.SetActiveRecursively(false);
		typeStat.gameObject.SetActiveRecursively(false);
		
		speedStat.ShowAlienStars(cardInfo.alienSpeedMeasure);
		damageStat.ShowAlienStars(cardInfo.damageMeasure);
		healthStat.ShowAlienStars(cardInfo.healthMeasure);
		
		// The weakness row must have a child named WeaknessValueText carrying a SpriteText.
		SpriteText weaknessText = weaknessStat.transform.FindChild("WeaknessValueText").GetComponent<SpriteText>();
		
		if (cardInfo.specialType == EncyclopediaCardInfo.SpecialType.WeaknessEnergy) {
			Localizer.Instance.Resolve("energy_weakness", ref weaknessText, true);
			weaknessText.SetColor(EnergyWeaknessColor);
			}
		else if (cardInfo.specialType == EncyclopediaCardInfo.SpecialType.WeaknessPhysical) {
			Localizer.Instance.Resolve("physical_weakness", ref weaknessText, true);
			weaknessText.SetColor(PhysicalWeaknessColor);
			}
		else if (cardInfo.specialType == EncyclopediaCardInfo.SpecialType.WeaknessAll) {
			Localizer.Instance.Resolve("all_weakness", ref weaknessText, true);
			weaknessText.SetColor(SupportSatelliteColor);
			}
		else {
			weaknessText.Text = string.Empty;
		}
	}
	
	/// <summary>
	/// Stars show the measure at the given satellite level, and the level 3 measure sets the total
	/// row length, so empty stars mark what upgrades can still add. If damage is 2 at level 1 and 4
	/// at level 3, level 1 shows two full and two empty stars, and level 3 shows four full.
	/// </summary>
	public void ShowSatelliteStats (EncyclopediaCardInfo cardInfo, int satelliteLevel)
	{
		rangeStat.gameObject.SetActiveRecursively(true);
		speedStat.gameObject.SetActiveRecursively(false);
		weaknessStat.SetActiveRecursively(false);
		typeStat.gameObject.SetActiveRecursively(true);
		
		// A level other than 1, 2 or 3 leaves the star rows as the previous call drew them.
		if (satelliteLevel == 1) {
			rangeStat.ShowSatelliteStars(cardInfo.satelliteRangeMeasure, cardInfo.satelliteRangeMeasureLevel3);
			damageStat.ShowSatelliteStars(cardInfo.damageMeasure, cardInfo.damageMeasureLevel3);
			healthStat.ShowSatelliteStars(cardInfo.healthMeasure, cardInfo.healthMeasureLevel3);
		}
		else if (satelliteLevel == 2) {
			rangeStat.ShowSatelliteStars(cardInfo.satelliteRangeMeasureLevel2, cardInfo.satelliteRangeMeasureLevel3);
			damageStat.ShowSatelliteStars(cardInfo.damageMeasureLevel2, cardInfo.damageMeasureLevel3);
			healthStat.ShowSatelliteStars(cardInfo.healthMeasureLevel2, cardInfo.healthMeasureLevel3);
		}
		else if (satelliteLevel == 3) {
			rangeStat.ShowSatelliteStars(cardInfo.satelliteRangeMeasureLevel3, cardInfo.satelliteRangeMeasureLevel3);
			damageStat.ShowSatelliteStars(cardInfo.damageMeasureLevel3, cardInfo.damageMeasureLevel3);
			healthStat.ShowSatelliteStars(cardInfo.healthMeasureLevel3, cardInfo.healthMeasureLevel3);
		}
		// The type row must have a child named TypeValueText carrying a SpriteText.
		SpriteText typeText = typeStat.transform.FindChild("TypeValueText").GetComponent<SpriteText>();
			
		if (cardInfo.specialType == EncyclopediaCardInfo.SpecialType.PhysicalWeapon) {
			Localizer.Instance.Resolve("physical_weapon", ref typeText, true);
			typeText.SetColor(PhysicalWeaponColor);
		}
		else if (cardInfo.specialType == EncyclopediaCardInfo.SpecialType.EnergyWeapon) {
			Localizer.Instance.Resolve("energy_weapon", ref typeText, true);
			typeText.SetColor(EnergyWeaponColor);
		}
		else if (cardInfo.specialType == EncyclopediaCardInfo.SpecialType.SupportSatellite) {
			Localizer.Instance.Resolve("support_satellite", ref typeText, true);
			typeText.SetColor(SupportSatelliteColor);
		}
		else if (cardInfo.specialType == EncyclopediaCardInfo.SpecialType.Bomb) {
			Localizer.Instance.Resolve("bomb_satellite", ref typeText, true);
			typeText.SetColor(BombColor);
		}
		else {
			typeText.Text = string.Empty;
		}
	}
}
