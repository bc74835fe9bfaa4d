/*
 * Runs a card-by-card encyclopedia viewer and holds the static table of card data it shows.
 * Callers queue ids with AddEntry and then call ShowCardScroller, which slides the header and
 * keypress text in and shows the first queued card. Each left click, when enabled, moves the
 * shared enumerator on; each card is instantiated off to the right, filled from ResolveCard
 * through the Localizer, and slid to the centre while the previous card slides out and is
 * destroyed. Once the queue runs out, the headers and last card slide away and the whole viewer
 * destroys itself. Seen state lives in GameProgress keys named by card id, which BuildCards and
 * UnlockCardSilently read and write as well.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Encyclopedia : MonoBehaviour {
	
	/// <summary>
	/// Prefab cloned once per shown card. ShowCardById expects it to contain the
	/// EncyclopediaCardImage and CardBack children it looks up by path, and a TextureLoader
	/// somewhere below it.
	/// </summary>
	[SerializeField]
	private GameObject encyclopediaEntry;
	
	/// <summary>
	/// Header text that ShowCardScroller slides in from above and HideHeaders slides back up. Its
	/// text is set once by Initialize.
	/// </summary>
	[SerializeField]
	private SpriteText headerTextNode;
	
	/// <summary>
	/// Keypress hint that moves opposite to the header: it comes in from below and leaves downward.
	/// </summary>
	[SerializeField]
	private GameObject keypressTextNode;
	
	/// <summary>
	/// Queue of card ids built up by AddEntry, in the order they will be shown.
	/// </summary>
	private List<string> encyclopediaEntries = new List<string>();

	/// <summary>
	/// Cursor into encyclopediaEntries shared by ShowNextCard and AddEntry. It stays null until the
	/// first AddEntry, so ShowCardScroller and the click handler both need at least one entry added
	/// beforehand.
	/// </summary>
	private IEnumerator currentEntry;
	/// <summary>
	/// The card currently on screen, or null before the first card. Each new card replaces it after
	/// the old one has been handed to HideCard.
	/// </summary>
	private GameObject cardClone;
	
	/// <summary>
	/// When false, Update ignores clicks, so the scroller only moves on if something else drives
	/// it.
	/// </summary>
	[SerializeField]
	private bool advanceCardOnMouseClick = true;
	
	/// <summary>
	/// One texture field that every card's image load writes into by ref. Awake gives it a starting
	/// 4x4 texture.
	/// </summary>
	private Texture2D imageTexture;

	/// <summary>
	/// X position used both as the spawn point and as the exit point of a card, so cards always
	/// enter from and leave to the same side.
	/// </summary>
	private const float HideOffsetX = 2000f;
	private const float CardCenterX = 0f;
	
	/// <summary>
	/// Slide time for a card coming in and for the headers, in seconds. It also sets the
	/// self-destroy delay in ShowNextCard.
	/// </summary>
	private const float TransitionDuration = 0.5f;
	/// <summary>
	/// Slide time for a card going out. It is shorter than TransitionDuration, and HideCard adds a
	/// small margin to it before destroying the card.
	/// </summary>
	private const float HideCardTransitionDuration = 0.4f;
	
	/// <summary>
	/// Vertical distance used to park the headers off screen: +1000 for the header and -1000 for
	/// the keypress text.
	/// </summary>
	private const float HideHeadersY = 1000f;

	/// <summary>
	/// A card counts as new while GameProgress has no key for its id. Only the key's presence is
	/// checked, so any stored value, even 0, marks the card as seen.
	/// </summary>
	public static bool IsNewEntry(string entryId) {
		bool hasKey = GameProgress.HasKey(entryId);
		if (hasKey) return false;
		return true;
	}
	
	/// <summary>
	/// Fills the header text with the localized string for the given id. It does not move or show
	/// the header.
	/// </summary>
	public void Initialize(string headerTextId) {
		Localizer.Instance.Resolve(headerTextId, ref headerTextNode);
	}
	
	/// <summary>
	/// Brings both header nodes from their parked positions (x 0, y +1000 for the header and y
	/// -1000 for the keypress) to wherever they sit now, then shows the first queued card. The end
	/// points are read from the nodes' current local positions, so the nodes must already be placed
	/// where they should end up.
	/// </summary>
	public void ShowCardScroller() {
		AnimatePosition.Do(headerTextNode.gameObject,
				   EZAnimation.ANIM_MODE.To, 
				   new Vector3(CardCenterX, HideHeadersY, 0), 
				   headerTextNode.transform.localPosition, 
				   EZAnimation.sinusInOut, 
				   TransitionDuration,
				   0,
			           delegate(EZAnimation anim) {},
				   delegate(EZAnimation anim) {});
		
		AnimatePosition.Do(keypressTextNode,
				   EZAnimation.ANIM_MODE.To, 
				   new Vector3(CardCenterX, -HideHeadersY, 0), 
				   keypressTextNode.transform.localPosition, 
				   EZAnimation.sinusInOut, 
				   TransitionDuration,
				   0,
			           delegate(EZAnimation anim) {},
				   delegate(EZAnimation anim) {});
		
		// Advances the shared enumerator for the first time, so the first queued id is what
		// appears first.
		ShowNextCard();
	}
	
	/// <summary>
	/// Appends an id and restarts the enumerator from the beginning of the list.
	/// </summary>
	public void AddEntry(string entryId) {
		encyclopediaEntries.Add(entryId);
		// A List enumerator becomes invalid once its list changes, so a fresh one is taken after
		// every Add. As a result, adding during a running scroll makes the next click begin again
		// at the first entry.
		currentEntry = encyclopediaEntries.GetEnumerator();
	}
	
	/// <summary>
	/// Builds card data for every id in AddAllToContainer's fixed list, keeping that list's order.
	/// With onlyUnlocked true, only ids whose GameProgress key exists are kept. Example: if only
	/// "SolarGenerator" and "GorgDrone" have been seen, the result holds those two cards in that
	/// order.
	/// </summary>
	public static List<EncyclopediaCardInfo> BuildCards(bool onlyUnlocked) {
		List<EncyclopediaCardInfo> cards = new List<EncyclopediaCardInfo>();
		
		List<string> entries = new List<string>();
		AddAllToContainer(ref entries);
		foreach (string id in entries) {
			if (onlyUnlocked) {
				if (!IsNewEntry(id)) {
					cards.Add(ResolveCard(id));
				}
			} else {
				cards.Add(ResolveCard(id));
			}
		}
		
		return cards;
	}
	
	/// <summary>
	/// Marks a card as seen without showing it, writing the same value 1 that ShowCardById writes.
	/// A card that is already seen is left alone and nothing is logged.
	/// </summary>
	public static void UnlockCardSilently(string cardId) {
		EncyclopediaCardInfo cardInfo = ResolveCard(cardId);
		// ResolveCard returns a new object for every id, including unknown ones, so an unknown id
		// also reaches the unlock below.
		if (cardInfo != null) {
			if(IsNewEntry(cardId)) {
				GameProgress.SetInt(cardId, 1);
				Debug.Log("Encyclopedia entry " + cardInfo.nameTextId + " unlocked silently, id:" + cardId);
			}
		}
	}
	
	/// <summary>
	/// Replaces the current card with the one for cardId, marks it seen, and starts it sliding in.
	/// The card object is built fully off screen before ShowCard moves it.
	/// </summary>
	public void ShowCardById(string cardId) {
		// HideCard does nothing when cardClone is null, so this is harmless for the first card.
		HideCard(cardClone);
		
		// Mark the card as seen
		GameProgress.SetInt(cardId, 1);
		
		// Spawned at x 2000, off to the right, and at z -10. Setting the parent afterwards keeps
		// this world position.
		cardClone = (GameObject) Instantiate(encyclopediaEntry, new Vector3(HideOffsetX, 0, -10), Quaternion.identity);
		cardClone.name = "EncyclopediaCard";
		cardClone.transform.parent = gameObject.transform;
		
		// The image load below goes through the clone's own TextureLoader, and its result lands in
		// the shared imageTexture field.
		TextureLoader textureLoader = cardClone.GetComponentInChildren<TextureLoader>();
		
		EncyclopediaCardInfo cardInfo = ResolveCard(cardId);
		
		// Example: id "SolarGenerator" resolves to imageName "us_solar", so the resource path is
		// "EncyclopediaImages/us_solar".
		textureLoader.LoadFromResources("EncyclopediaImages/" + cardInfo.imageName, ref imageTexture);
		
		// FindChild returns null when a path does not exist, so a prefab missing any of these
		// children fails at the GetComponent call.
		SpriteText imageTopText = cardClone.transform.FindChild("EncyclopediaCardImage/ImageHeaderText").GetComponent<SpriteText>();
		Localizer.Instance.Resolve(cardInfo.topTextId, ref imageTopText);
	
		SpriteText imageNameText = cardClone.transform.FindChild("EncyclopediaCardImage/ImageNameText").GetComponent<SpriteText>();
		
		// The name line uses a smaller character size, 49 instead of 70, when the current language
		// is German.
		if (Localizer.Instance.CurrentLanguage == Localizer.Language.German) {
			imageNameText.characterSize = 49;
		} else {
			imageNameText.characterSize = 70;
		}
		Localizer.Instance.Resolve(cardInfo.nameTextId, ref imageNameText);
		
		SpriteText cardDescriptionText = cardClone.transform.FindChild("CardBack/CardDescriptionText").GetComponent<SpriteText>();
		// The description is the only Resolve call here that passes the extra false argument. The
		// other text fields use the two-argument form.
		Localizer.Instance.Resolve(cardInfo.descriptionTextId, ref cardDescriptionText, false);
		
		// The back header shows the same nameTextId as the front name line.
		SpriteText cardHeaderText = cardClone.transform.FindChild("CardBack/CardHeaderText").GetComponent<SpriteText>();
		Localizer.Instance.Resolve(cardInfo.nameTextId, ref cardHeaderText);
		
		FactionStatsController factionStats = cardClone.transform.FindChild("CardBack/FactionStats").GetComponent<FactionStatsController>();
		
		// Alien faction cards show alien stats. The three leader ids share their faction's group
		// but have no stat values set in ResolveCard, so their stats panel is switched off
		// instead.
		if (cardInfo.group == EncyclopediaCardInfo.CardGroup.BrainRider || 
			cardInfo.group == EncyclopediaCardInfo.CardGroup.Gorg || 
			cardInfo.group == EncyclopediaCardInfo.CardGroup.Sundroid) {
			
			if (cardInfo.id.Equals("GorgLeader") || cardInfo.id.Equals("BrainLeader") || cardInfo.id.Equals("SunbotLeader")) {
				factionStats.gameObject.SetActiveRecursively(false);
			} else {
				factionStats.ShowAlienStats(cardInfo);
			}
		} else if (cardInfo.group == default(EncyclopediaCardInfo.CardGroup) || 
			   cardInfo.group == EncyclopediaCardInfo.CardGroup.ResouceSatellite ||
			   cardInfo.group == EncyclopediaCardInfo.CardGroup.WeaponSatellite ||
		           cardInfo.group == EncyclopediaCardInfo.CardGroup.Generator) {
			// Satellite-type groups, and any card whose group was never set and so has the enum's
			// default value, show satellite stats at level 1. Every other group, which in the
			// table means Habitat, takes the else branch and hides the panel.
			factionStats.ShowSatelliteStats(cardInfo, 1);
		} else {
			factionStats.gameObject.SetActiveRecursively(false);
		}
		
		// Called last so that the slide-in starts only after all text, the image and the stats
		// have been filled in.
		ShowCard(cardClone);
	}

	/// <summary>
	/// Slides the current card out and destroys it, leaving cardClone pointing at the destroyed
	/// object. A later HideCard on it does nothing, because Unity objects compare as false once
	/// destroyed.
	/// </summary>
	public void HideCurrentCard() {
		HideCard(cardClone);
	}
	
	/// <summary>
	/// Maps a card id to a newly created EncyclopediaCardInfo filled with image name, text ids,
	/// group, special type and stat measures. Fields a case does not set keep their defaults. For
	/// example, bombs set only base-level measures, and leaders set no measures or special type.
	/// Stat measures in this table run from 0 to 5.
	/// </summary>
	public static EncyclopediaCardInfo ResolveCard(string id) {
		EncyclopediaCardInfo cardInfo = new EncyclopediaCardInfo();
		cardInfo.id = id;
		
		switch (id) {
			// Generators set only a base health measure, even though ShowCardById shows satellite
			// stats for them at level 1.
			case "SolarGenerator" : {
				cardInfo.imageName = "us_solar";
				cardInfo.nameTextId = "encyclopedia_solar_generator";
				cardInfo.descriptionTextId = "encyclopedia_solar_generator_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_solar_generator_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Generator;
				cardInfo.healthMeasure = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SupportSatellite;
				} break;
				
			case "PlasmaGenerator" : {
				cardInfo.imageName = "us_fusion";
				cardInfo.nameTextId = "encyclopedia_plasma_generator";
				cardInfo.descriptionTextId = "encyclopedia_plasma_generator_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_plasma_generator_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Generator;
				cardInfo.healthMeasure = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SupportSatellite;
				} break;
									
			case "AtomGenerator" : {
				cardInfo.imageName = "us_atom";
				cardInfo.nameTextId = "encyclopedia_atom_generator";
				cardInfo.descriptionTextId = "encyclopedia_atom_generator_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_atom_generator_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Generator;
				cardInfo.healthMeasure = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SupportSatellite;
				} break;
			
			// Upgradeable satellites carry three values per stat, one for each level, but
			// ShowCardById asks for level 1 stats only.
			case "ResearchStationLevel1" : {
				cardInfo.imageName = "us_research";
				cardInfo.nameTextId = "encyclopedia_research_lab";
				cardInfo.descriptionTextId = "encyclopedia_research_lab_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_research_station_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.ResouceSatellite;
				cardInfo.healthMeasure = 1;
				cardInfo.healthMeasureLevel2 = 1;
				cardInfo.healthMeasureLevel3 = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SupportSatellite;
				} break;
				
			// Weapon satellites add damage and range per level. Example: the chain gun's damage
			// goes 1, 1, 2 across levels 1 to 3.
			case "ChainGunLevel1" : {
				cardInfo.imageName = "us_autogun";
				cardInfo.nameTextId = "encyclopedia_vulcan";
				cardInfo.descriptionTextId = "encyclopedia_vulcan_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_vulcan_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.WeaponSatellite;
				cardInfo.healthMeasure = 2;
				cardInfo.healthMeasureLevel2 = 2;
				cardInfo.healthMeasureLevel3 = 2;
				cardInfo.damageMeasure = 1;
				cardInfo.damageMeasureLevel2 = 1;
				cardInfo.damageMeasureLevel3 = 2;
				cardInfo.satelliteRangeMeasure = 2;
				cardInfo.satelliteRangeMeasureLevel2 = 2;
				cardInfo.satelliteRangeMeasureLevel3 = 2;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PhysicalWeapon;
				} break;
				
			case "CannonLevel1" : {
				cardInfo.imageName = "us_blastcannon";
				cardInfo.nameTextId = "encyclopedia_blast_cannon";
				cardInfo.descriptionTextId = "encyclopedia_blast_cannon_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_blast_cannon_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.WeaponSatellite;
				cardInfo.healthMeasure = 2;
				cardInfo.healthMeasureLevel2 = 2;
				cardInfo.healthMeasureLevel3 = 3;
				cardInfo.damageMeasure = 2;
				cardInfo.damageMeasureLevel2 = 2;
				cardInfo.damageMeasureLevel3 = 3;
				cardInfo.satelliteRangeMeasure = 1;
				cardInfo.satelliteRangeMeasureLevel2 = 1;
				cardInfo.satelliteRangeMeasureLevel3 = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PhysicalWeapon;
				} break;
			
			case "MissileLauncher1" : {
				cardInfo.imageName = "us_missilelauncher";
				cardInfo.nameTextId = "encyclopedia_missile_launcher";
				cardInfo.descriptionTextId = "encyclopedia_missile_launcher_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_missile_launcher_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.WeaponSatellite;
				cardInfo.healthMeasure = 2;
				cardInfo.healthMeasureLevel2 = 2;
				cardInfo.healthMeasureLevel3 = 2;
				cardInfo.damageMeasure = 2;
				cardInfo.damageMeasureLevel2 = 3;
				cardInfo.damageMeasureLevel3 = 4;
				cardInfo.satelliteRangeMeasure = 5;
				cardInfo.satelliteRangeMeasureLevel2 = 5;
				cardInfo.satelliteRangeMeasureLevel3 = 5;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PhysicalWeapon;
				} break;
			
			case "SpaceRayLevel1" : {
				cardInfo.imageName = "us_heatray";
				cardInfo.nameTextId = "encyclopedia_space_ray";
				cardInfo.descriptionTextId = "encyclopedia_space_ray_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_space_ray_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.WeaponSatellite;
				cardInfo.healthMeasure = 3;
				cardInfo.healthMeasureLevel2 = 3;
				cardInfo.healthMeasureLevel3 = 4;
				cardInfo.damageMeasure = 2;
				cardInfo.damageMeasureLevel2 = 2;
				cardInfo.damageMeasureLevel3 = 3;
				cardInfo.satelliteRangeMeasure = 3;
				cardInfo.satelliteRangeMeasureLevel2 = 3;
				cardInfo.satelliteRangeMeasureLevel3 = 3;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.EnergyWeapon;
				} break;
				
			case "GasRocketLevel1" : {
				cardInfo.imageName = "us_gasrocket";
				cardInfo.nameTextId = "encyclopedia_gas_rocket";
				cardInfo.descriptionTextId = "encyclopedia_gas_rocket_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_gas_rocket_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.WeaponSatellite;
				cardInfo.healthMeasure = 3;
				cardInfo.healthMeasureLevel2 = 3;
				cardInfo.healthMeasureLevel3 = 4;
				cardInfo.damageMeasure = 3;
				cardInfo.damageMeasureLevel2 = 4;
				cardInfo.damageMeasureLevel3 = 5;
				cardInfo.satelliteRangeMeasure = 5;
				cardInfo.satelliteRangeMeasureLevel2 = 5;
				cardInfo.satelliteRangeMeasureLevel3 = 5;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PhysicalWeapon;
				} break;
				
			case "SweeperLevel1" : {
				cardInfo.imageName = "us_sweeper";
				cardInfo.nameTextId = "encyclopedia_sweeper";
				cardInfo.descriptionTextId = "encyclopedia_sweeper_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_sweeper_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.WeaponSatellite;
				cardInfo.healthMeasure = 3;
				cardInfo.healthMeasureLevel2 = 3;
				cardInfo.healthMeasureLevel3 = 4;
				cardInfo.damageMeasure = 4;
				cardInfo.damageMeasureLevel2 = 5;
				cardInfo.damageMeasureLevel3 = 5;
				cardInfo.satelliteRangeMeasure = 2;
				cardInfo.satelliteRangeMeasureLevel2 = 2;
				cardInfo.satelliteRangeMeasureLevel3 = 2;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PhysicalWeapon;
				} break;
				
			case "BeamLinkLevel1" : {
				cardInfo.imageName = "us_beamlink";
				cardInfo.nameTextId = "encyclopedia_beam-link";
				cardInfo.descriptionTextId = "encyclopedia_beam-link_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_beam-link_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.WeaponSatellite;
				cardInfo.healthMeasure = 1;
				cardInfo.healthMeasureLevel2 = 2;
				cardInfo.healthMeasureLevel3 = 3;
				cardInfo.damageMeasure = 3;
				cardInfo.damageMeasureLevel2 = 4;
				cardInfo.damageMeasureLevel3 = 5;
				cardInfo.satelliteRangeMeasure = 2;
				cardInfo.satelliteRangeMeasureLevel2 = 3;
				cardInfo.satelliteRangeMeasureLevel3 = 3;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.EnergyWeapon;
				} break;
				
			case "WebberLevel1" : {
				cardInfo.imageName = "us_webber";
				cardInfo.nameTextId = "encyclopedia_webber";
				cardInfo.descriptionTextId = "encyclopedia_webber_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_webber_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.WeaponSatellite;
				cardInfo.healthMeasure = 5;
				cardInfo.healthMeasureLevel2 = 5;
				cardInfo.healthMeasureLevel3 = 5;
				cardInfo.damageMeasure = 0;
				cardInfo.damageMeasureLevel2 = 0;
				cardInfo.damageMeasureLevel3 = 0;
				cardInfo.satelliteRangeMeasure = 3;
				cardInfo.satelliteRangeMeasureLevel2 = 3;
				cardInfo.satelliteRangeMeasureLevel3 = 3;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SupportSatellite;
				} break;
			
			case "RepairStationLevel1" : {
				cardInfo.imageName = "us_repair";
				cardInfo.nameTextId = "encyclopedia_repair_station";
				cardInfo.descriptionTextId = "encyclopedia_repair_station_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_repair_station_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.ResouceSatellite;
				cardInfo.healthMeasure = 1;
				cardInfo.healthMeasureLevel2 = 1;
				cardInfo.healthMeasureLevel3 = 1;
				cardInfo.satelliteRangeMeasure = 5;
				cardInfo.satelliteRangeMeasureLevel2 = 5;
				cardInfo.satelliteRangeMeasureLevel3 = 5;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SupportSatellite;
				} break;
				
			case "RadarLevel1" : {
				cardInfo.imageName = "us_radar";
				cardInfo.nameTextId = "encyclopedia_radar_station";
				cardInfo.descriptionTextId = "encyclopedia_radar_station_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_radar_station_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.ResouceSatellite;
				cardInfo.healthMeasure = 1;
				cardInfo.healthMeasureLevel2 = 1;
				cardInfo.healthMeasureLevel3 = 2;
				cardInfo.damageMeasure = 0;
				cardInfo.damageMeasureLevel2 = 0;
				cardInfo.damageMeasureLevel3 = 0;
				cardInfo.satelliteRangeMeasure = 4;
				cardInfo.satelliteRangeMeasureLevel2 = 5;
				cardInfo.satelliteRangeMeasureLevel3 = 5;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SupportSatellite;
				} break;
				
			case "ShieldStationLevel1" : {
				cardInfo.imageName = "us_shield";
				cardInfo.nameTextId = "encyclopedia_shield_station";
				cardInfo.descriptionTextId = "encyclopedia_shield_station_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_shield_station_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.ResouceSatellite;
				cardInfo.healthMeasure = 5;
				cardInfo.healthMeasureLevel2 = 5;
				cardInfo.healthMeasureLevel3 = 5;
				cardInfo.satelliteRangeMeasure = 5;
				cardInfo.satelliteRangeMeasureLevel2 = 5;
				cardInfo.satelliteRangeMeasureLevel3 = 5;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SupportSatellite;
				} break;

			// Bombs are grouped with weapon satellites, so ShowCardById shows satellite stats for
			// them too. They set no level 2 or 3 values.
			case "ElectroBomb" : {
				cardInfo.imageName = "bomb_electro";
				cardInfo.nameTextId = "encyclopedia_electro-bomb";
				cardInfo.descriptionTextId = "encyclopedia_electro-bomb_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_electro-bomb_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.WeaponSatellite;
				cardInfo.satelliteRangeMeasure = 5;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.Bomb;
				} break;
			
			case "AtomBomb" : {
				cardInfo.imageName = "bomb_atom";
				cardInfo.nameTextId = "encyclopedia_atom_bomb";
				cardInfo.descriptionTextId = "encyclopedia_atom_bomb_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_atom_bomb_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.WeaponSatellite;
				cardInfo.damageMeasure = 3;
				cardInfo.satelliteRangeMeasure = 5;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.Bomb;
				} break;
			
			case "BlackHoleBomb" : {
				cardInfo.imageName = "bomb_blackhole";
				cardInfo.nameTextId = "encyclopedia_black-hole_bomb";
				cardInfo.descriptionTextId = "encyclopedia_black-hole_bomb_description";
				cardInfo.topTextId = "encyclopedia_space_defense";
				cardInfo.briefDescriptionTextId = "satellite_selection_black-hole_bomb_description";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.WeaponSatellite;
				cardInfo.damageMeasure = 5;
				cardInfo.satelliteRangeMeasure = 2;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.Bomb;
				} break;
			
			// SUNDROIDS
			case "SundroidAmp" : {
				// Alien cards use alienSpeedMeasure in place of range and set no per-level values,
				// which matches ShowAlienStats taking no level.
				cardInfo.imageName = "droid_amp";
				cardInfo.nameTextId = "encyclopedia_sunbot_amp";
				cardInfo.descriptionTextId = "encyclopedia_sunbot_amp_description";
				cardInfo.topTextId = "encyclopedia_sunbot";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Sundroid;
				cardInfo.healthMeasure = 3;
				cardInfo.damageMeasure = 1;
				cardInfo.alienSpeedMeasure = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessEnergy;
				} break;
				
			case "SundroidKamikazoid" : {
				cardInfo.imageName = "droid_kamikazoid";
				cardInfo.nameTextId = "encyclopedia_sunbot_kamikazoid";
				cardInfo.descriptionTextId = "encyclopedia_sunbot_kamikazoid_description";
				cardInfo.topTextId = "encyclopedia_sunbot";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Sundroid;
				cardInfo.healthMeasure = 1;
				cardInfo.damageMeasure = 4;
				cardInfo.alienSpeedMeasure = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessEnergy;
				} break;
				
			case "SundroidLancer" : {
				cardInfo.imageName = "droid_lancer";
				cardInfo.nameTextId = "encyclopedia_sunbot_lancer";
				cardInfo.descriptionTextId = "encyclopedia_sunbot_lancer_description";
				cardInfo.topTextId = "encyclopedia_sunbot";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Sundroid;
				cardInfo.healthMeasure = 4;
				cardInfo.damageMeasure = 5;
				cardInfo.alienSpeedMeasure = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessEnergy;
				} break;
				
			case "SundroidLens" : {
				cardInfo.imageName = "droid_lens";
				cardInfo.nameTextId = "encyclopedia_sunbot_lens";
				cardInfo.descriptionTextId = "encyclopedia_sunbot_lens_description";
				cardInfo.topTextId = "encyclopedia_sunbot";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Sundroid;
				cardInfo.healthMeasure = 2;
				cardInfo.damageMeasure = 3;
				cardInfo.alienSpeedMeasure = 4;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessEnergy;
				} break;
				
			case "SundroidMothership" : {
				cardInfo.imageName = "droid_mothership";
				cardInfo.nameTextId = "encyclopedia_sunbot_mothership";
				cardInfo.descriptionTextId = "encyclopedia_sunbot_mothership_description";
				cardInfo.topTextId = "encyclopedia_sunbot";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Sundroid;
				cardInfo.healthMeasure = 5;
				cardInfo.damageMeasure = 5;
				cardInfo.alienSpeedMeasure = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessEnergy;
				} break;
		
			// GORG
			case "GorgAbductor" : {
				// Gorg cards share the WeaknessAll special type.
				cardInfo.imageName = "gorg_abductor";
				cardInfo.nameTextId = "encyclopedia_gorg_abductor";
				cardInfo.descriptionTextId = "encyclopedia_gorg_abductor_description";
				cardInfo.topTextId = "encyclopedia_gorg";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Gorg;
				cardInfo.healthMeasure = 1;
				cardInfo.damageMeasure = 2;
				cardInfo.alienSpeedMeasure = 4;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessAll;
				} break;
				
			case "GorgBomber" : {
				cardInfo.imageName = "gorg_bomber";
				cardInfo.nameTextId = "encyclopedia_gorg_bomber";
				cardInfo.descriptionTextId = "encyclopedia_gorg_bomber_description";
				cardInfo.topTextId = "encyclopedia_gorg";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Gorg;
				cardInfo.healthMeasure = 4;
				cardInfo.damageMeasure = 3;
				cardInfo.alienSpeedMeasure = 2;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessAll;
				} break;
				
			case "GorgDrone" : {
				cardInfo.imageName = "gorg_drone";
				cardInfo.nameTextId = "encyclopedia_gorg_drone";
				cardInfo.descriptionTextId = "encyclopedia_gorg_drone_description";
				cardInfo.topTextId = "encyclopedia_gorg";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Gorg;
				cardInfo.healthMeasure = 2;
				cardInfo.damageMeasure = 2;
				cardInfo.alienSpeedMeasure = 3;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessAll;
				} break;
				
			case "GorgSaucer" : {
				cardInfo.imageName = "gorg_saucer";
				cardInfo.nameTextId = "encyclopedia_gorg_saucer";
				cardInfo.descriptionTextId = "encyclopedia_gorg_saucer_description";
				cardInfo.topTextId = "encyclopedia_gorg";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Gorg;
				cardInfo.healthMeasure = 3;
				cardInfo.damageMeasure = 3;
				cardInfo.alienSpeedMeasure = 3;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessAll;
				} break;
				
			case "GorgMothership" : {
				cardInfo.imageName = "gorg_mothership";
				cardInfo.nameTextId = "encyclopedia_gorg_mothership";
				cardInfo.descriptionTextId = "encyclopedia_gorg_mothership_description";
				cardInfo.topTextId = "encyclopedia_gorg";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Gorg;
				cardInfo.healthMeasure = 5;
				cardInfo.damageMeasure = 4;
				cardInfo.alienSpeedMeasure = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessAll;
				} break;
			
			// BRAINRIDERS
			case "BrainBreeder"  : {
				// Brain rider cards share the WeaknessPhysical special type. The BrainGeneral id
				// maps to the siren assets and texts.
				cardInfo.imageName = "brain_breeder";
				cardInfo.nameTextId = "encyclopedia_brain_rider_breeder";
				cardInfo.descriptionTextId = "encyclopedia_brain_rider_breeder_description";
				cardInfo.topTextId = "encyclopedia_brain_rider";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.BrainRider;
				cardInfo.healthMeasure = 2;
				cardInfo.damageMeasure = 3;
				cardInfo.alienSpeedMeasure = 4;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessPhysical;
				} break;
			
			case "BrainParasite" : {
				cardInfo.imageName = "brain_parasites";
				cardInfo.nameTextId = "encyclopedia_brain_rider_parasite";
				cardInfo.descriptionTextId = "encyclopedia_brain_rider_parasite_description";
				cardInfo.topTextId = "encyclopedia_brain_rider";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.BrainRider;
				cardInfo.healthMeasure = 1;
				cardInfo.damageMeasure = 1;
				cardInfo.alienSpeedMeasure = 5;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessPhysical;
				} break;
				
			case "BrainSoldier" : {
				cardInfo.imageName = "brain_soldier";
				cardInfo.nameTextId = "encyclopedia_brain_rider_soldier";
				cardInfo.descriptionTextId = "encyclopedia_brain_rider_soldier_description";
				cardInfo.topTextId = "encyclopedia_brain_rider";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.BrainRider;
				cardInfo.healthMeasure = 3;
				cardInfo.damageMeasure = 2;
				cardInfo.alienSpeedMeasure = 3;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessPhysical;
				} break;
			
			case "BrainGeneral" : {
				cardInfo.imageName = "brain_siren";
				cardInfo.nameTextId = "encyclopedia_brain_rider_siren";
				cardInfo.descriptionTextId = "encyclopedia_brain_rider_siren_description";
				cardInfo.topTextId = "encyclopedia_brain_rider";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.BrainRider;
				cardInfo.healthMeasure = 4;
				cardInfo.damageMeasure = 4;
				cardInfo.alienSpeedMeasure = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessPhysical;
				} break;
			
			case "BrainMothership" : {
				cardInfo.imageName = "brain_mothership";
				cardInfo.nameTextId = "encyclopedia_brain_rider_mothership";
				cardInfo.descriptionTextId = "encyclopedia_brain_rider_mothership_description";
				cardInfo.topTextId = "encyclopedia_brain_rider";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.BrainRider;
				cardInfo.healthMeasure = 5;
				cardInfo.damageMeasure = 4;
				cardInfo.alienSpeedMeasure = 1;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.WeaknessPhysical;
				} break;
			
			// HABITATS AND HABITS
			case "AsteroidMiningHabitat" : {
				// Habitats set no stats, because the Habitat group takes ShowCardById's branch
				// that hides the stats panel.
				cardInfo.imageName = "base_asteroid";
				cardInfo.nameTextId = "encyclopedia_rains_asteroid_mine";
				cardInfo.descriptionTextId = "encyclopedia_rains_asteroid_mine_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SatelliteHabitat;
				} break;
				
			case "PlanetX" : {
				cardInfo.imageName = "base_planetx";
				cardInfo.nameTextId = "encyclopedia_planet_x";
				cardInfo.descriptionTextId = "encyclopedia_planet_x_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PlanetHabitat;
				} break;
				
			case "GasMiningHabitat" : {
				cardInfo.imageName = "base_gasmine";
				cardInfo.nameTextId = "encyclopedia_galactic_oil_hq";
				cardInfo.descriptionTextId = "encyclopedia_galactic_oil_hq_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SatelliteHabitat;
				} break;
				
			case "BravoBravoHabitat" : {
				cardInfo.imageName = "base_bravobravo";
				cardInfo.nameTextId = "encyclopedia_space_base_bravo";
				cardInfo.descriptionTextId = "encyclopedia_space_base_bravo_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SatelliteHabitat;
				} break;
			
			case "JulietXrayHabitat" : {
				cardInfo.imageName = "base_julietxray";
				cardInfo.nameTextId = "encyclopedia_";
				cardInfo.descriptionTextId = "TEXT NOT DEFINED";
				cardInfo.topTextId = "TEXT NOT DEFINED";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SatelliteHabitat;
				} break;
				
			case "InvincibleHabitat" : {
				cardInfo.imageName = "base_invinciple";
				cardInfo.nameTextId = "encyclopedia_invincible";
				cardInfo.descriptionTextId = "encyclopedia_invincible_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SatelliteHabitat;
				} break;
				
			case "SierraHotelHabitat" : {
				cardInfo.imageName = "base_tenstar";
				cardInfo.nameTextId = "encyclopedia_ten_star_hotel";
				cardInfo.descriptionTextId = "encyclopedia_ten_star_hotel_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SatelliteHabitat;
				} break;
				
			case "ZuluEchoHabitat" : {
				cardInfo.imageName = "base_zuluecho";
				cardInfo.nameTextId = "encyclopedia_space_base_zulu";
				cardInfo.descriptionTextId = "encyclopedia_space_base_zulu_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SatelliteHabitat;
				} break;
				
			case "EarthHabitat" : {
				cardInfo.imageName = "planet_earth";
				cardInfo.nameTextId = "encyclopedia_earth";
				cardInfo.descriptionTextId = "encyclopedia_earth_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PlanetHabitat;
				} break;
				
			case "MarsHabitat" : {
				cardInfo.imageName = "planet_mars";
				cardInfo.nameTextId = "encyclopedia_mars";
				cardInfo.descriptionTextId = "encyclopedia_mars_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PlanetHabitat;
				} break;
				
			case "ShatteredMoonHabitat" : {
				cardInfo.imageName = "planet_moon";
				cardInfo.nameTextId = "encyclopedia_moon";
				cardInfo.descriptionTextId = "encyclopedia_moon_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PlanetHabitat;
				} break;
				
			case "VictorHabitat" : {
				cardInfo.imageName = "base_victor";
				cardInfo.nameTextId = "encyclopedia_space_base_victor";
				cardInfo.descriptionTextId = "encyclopedia_space_base_victor_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.SatelliteHabitat;
				} break;
			
			case "MercuryHabitat" : {
				cardInfo.imageName = "base_mercury";
				cardInfo.nameTextId = "encyclopedia_mercury";
				cardInfo.descriptionTextId = "encyclopedia_mercury_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PlanetHabitat;
				} break;
				
			case "TitanHabitat" : {
				cardInfo.imageName = "planet_titan";
				cardInfo.nameTextId = "encyclopedia_titania";
				cardInfo.descriptionTextId = "encyclopedia_titania_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PlanetHabitat;
				} break;
				
			case "AsteroidBelt" : {
				cardInfo.imageName = "base_asteroids";
				cardInfo.nameTextId = "encyclopedia_asteroid_belt";
				cardInfo.descriptionTextId = "encyclopedia_asteroid_belt_description";
				cardInfo.topTextId = "encyclopedia_habitat";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.PlanetHabitat;
				} break;
				
			// The two character cards are placed in the Habitat group, which also hides their
			// stats panel, and each uses its own special type.
			case "Arielle" : {
				cardInfo.imageName = "ariel";
				cardInfo.nameTextId = "encyclopedia_arielle";
				cardInfo.descriptionTextId = "encyclopedia_arielle_description";
				cardInfo.topTextId = "encyclopedia_arielle";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.Arielle;
				} break;
				
			case "Adam" : {
				cardInfo.imageName = "huxley";
				cardInfo.nameTextId = "encyclopedia_captain_adam";
				cardInfo.descriptionTextId = "encyclopedia_captain_adam_description";
				cardInfo.topTextId = "encyclopedia_captain_adam";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Habitat;
				cardInfo.specialType = EncyclopediaCardInfo.SpecialType.Adam;
				} break;
			
			// LEADERS
			case "GorgLeader" : {
				// Leader cards keep their faction's group but set no special type or stats.
				// ShowCardById singles out these three ids by name.
				cardInfo.imageName = "gorg_leader";
				cardInfo.nameTextId = "encyclopedia_king_gorg";
				cardInfo.descriptionTextId = "encyclopedia_gorg_description";
				cardInfo.topTextId = "encyclopedia_gorg";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Gorg;
				} break;
			case "BrainLeader" : {
				cardInfo.imageName = "brain_azora";
				cardInfo.nameTextId = "encyclopedia_sereia";
				cardInfo.descriptionTextId = "encyclopedia_sereia_description";
				cardInfo.topTextId = "encyclopedia_brain_rider";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.BrainRider;
				} break;
			case "SunbotLeader" : {
				cardInfo.imageName = "droid_radiantbeem";
				cardInfo.nameTextId = "encyclopedia_radiant_beem";
				cardInfo.descriptionTextId = "encyclopedia_radiant_beem_description";
				cardInfo.topTextId = "encyclopedia_sunbot";
				cardInfo.group = EncyclopediaCardInfo.CardGroup.Sundroid;
				} break;
		}
		
		// if no image name was added to the cardinfo obj, no card assets were found
		if (cardInfo.imageName == string.Empty)
			AssertUtility.Warning("Encyclopedia assets not found for id: " + id);
		
		// Always returns a non-null object. An unmatched id comes back with only id set and its
		// group at the default value.
		return cardInfo;
	}
	
	// Add all the encyclopedia entries to the given list
	private static void AddAllToContainer(ref List<string> entries) {
		// Fixed master list of 52 ids, each with a case in ResolveCard. This order is the order
		// BuildCards returns, grouped as satellites, bombs, aliens by faction, habitats,
		// characters and leaders.
		entries.Add("SolarGenerator");
		entries.Add("PlasmaGenerator");
		entries.Add("AtomGenerator");
		entries.Add("ChainGunLevel1");
		entries.Add("CannonLevel1");
		entries.Add("MissileLauncher1");
		entries.Add("SpaceRayLevel1");
		entries.Add("GasRocketLevel1");
		entries.Add("SweeperLevel1");
		entries.Add("BeamLinkLevel1");
		entries.Add("WebberLevel1");
		entries.Add("ResearchStationLevel1");
		entries.Add("RepairStationLevel1");
		entries.Add("RadarLevel1");
		entries.Add("ShieldStationLevel1");
		entries.Add("ElectroBomb");
		entries.Add("AtomBomb");
		entries.Add("BlackHoleBomb");
		entries.Add("BrainBreeder");
		entries.Add("BrainParasite");
		entries.Add("BrainSoldier");
		entries.Add("BrainGeneral");
		entries.Add("BrainMothership");
		entries.Add("GorgDrone");
		entries.Add("GorgAbductor");
		entries.Add("GorgBomber");
		entries.Add("GorgSaucer");
		entries.Add("GorgMothership");
		entries.Add("SundroidKamikazoid");
		entries.Add("SundroidAmp");
		entries.Add("SundroidLancer");
		entries.Add("SundroidLens");
		entries.Add("SundroidMothership");
		entries.Add("AsteroidMiningHabitat");
		entries.Add("GasMiningHabitat");
		entries.Add("InvincibleHabitat");
		entries.Add("BravoBravoHabitat");
		entries.Add("ZuluEchoHabitat");
		entries.Add("EarthHabitat");
		entries.Add("MarsHabitat");
		entries.Add("ShatteredMoonHabitat");
		entries.Add("TitanHabitat");
		entries.Add("SierraHotelHabitat");
		entries.Add("VictorHabitat");
		entries.Add("MercuryHabitat");
		entries.Add("AsteroidBelt");
		entries.Add("PlanetX");
		entries.Add("Arielle");
		entries.Add("Adam");
		entries.Add("BrainLeader");
		entries.Add("SunbotLeader");
		entries.Add("GorgLeader");
	}

	
	#region Unity methods
	
	/// <summary>
	/// Creates the starting 4x4 texture before any card can be shown, so the ref passed to
	/// LoadFromResources never starts out null.
	/// </summary>
	private void Awake() {
		
		imageTexture = new Texture2D(4,4);
	}
	
	private void Start() {

		// Checks that the three serialized references are assigned in the inspector.
		// ShowCardScroller and ShowCardById use all three without null checks of their own.
		AssertUtility.IsValid(encyclopediaEntry, gameObject, "encyclopediaEntry");
		AssertUtility.IsValid(headerTextNode, gameObject, "headerTextNode");
		AssertUtility.IsValid(keypressTextNode, gameObject, "keypressTextNode");
	}
	
	/// <summary>
	/// Slides a card from x 2000 to x 0 over TransitionDuration, keeping its current y and z. Those
	/// are read from the world position, while HideCard reads the local position.
	/// </summary>
	private void ShowCard(GameObject card) {
		
		// show it
		AnimatePosition.Do(card,
				   EZAnimation.ANIM_MODE.To, 
				   new Vector3(HideOffsetX, card.transform.position.y, card.transform.position.z), 
				   new Vector3(CardCenterX, card.transform.position.y, card.transform.position.z),
				   EZAnimation.sinusInOut, 
				   TransitionDuration,
				   0,
			 	   delegate(EZAnimation anim) {},
				   delegate(EZAnimation anim) {});
		
	}
	
	/// <summary>
	/// Slides a card back out to x 2000 and schedules its destruction. Null or already destroyed
	/// cards are skipped.
	/// </summary>
	private void HideCard(GameObject card) {
		if (card) {
			
			// hide it
			AnimatePosition.Do(card,
					   EZAnimation.ANIM_MODE.To,
					   card.transform.localPosition,
					   new Vector3(HideOffsetX, card.transform.localPosition.y, card.transform.localPosition.z),
					   EZAnimation.sinusInOut, 
					   HideCardTransitionDuration,
					   0,
		 			   delegate(EZAnimation anim) {},
					   delegate(EZAnimation anim) {});
			
			// destroy it
			TimedObjectDestructor timer = card.AddComponent<TimedObjectDestructor>();
			// Example: 0.4 s slide plus 0.03 s gives 0.43 s, so the object is destroyed just after
			// it finishes leaving the screen.
			timer.timeOut = HideCardTransitionDuration + 0.03f;
			timer.useRealTime = true;
		}
	}
	
	/// <summary>
	/// Mirror of the slide-in in ShowCardScroller: from the current local positions, the header
	/// goes to y +1000 and the keypress text to y -1000, each keeping its x and z.
	/// </summary>
	private void HideHeaders() {
		
		AnimatePosition.Do(headerTextNode.gameObject,
				   EZAnimation.ANIM_MODE.To, 
				   headerTextNode.transform.localPosition, 
				   new Vector3(headerTextNode.transform.localPosition.x, HideHeadersY, headerTextNode.transform.localPosition.z), 
				   EZAnimation.sinusInOut, 
				   TransitionDuration,
				   0,
			           delegate(EZAnimation anim) {},
				   delegate(EZAnimation anim) {});
				   
		AnimatePosition.Do(keypressTextNode,
				   EZAnimation.ANIM_MODE.To,
				   keypressTextNode.transform.localPosition, 
				   new Vector3(keypressTextNode.transform.localPosition.x, -HideHeadersY, keypressTextNode.transform.localPosition.z), 
				   EZAnimation.sinusInOut, 
				   TransitionDuration,
				   0,
			           delegate(EZAnimation anim) {},
				   delegate(EZAnimation anim) {});
	}
	
	/// <summary>
	/// Shows the next queued card or, when none are left, tears the viewer down. It needs
	/// currentEntry to be set, which only AddEntry does.
	/// </summary>
	private void ShowNextCard() {
		
		if (currentEntry.MoveNext()) {
			ShowCardById((string) currentEntry.Current);
		} else {
			
			// destroy the encyclopedia
			TimedObjectDestructor timer = gameObject.AddComponent<TimedObjectDestructor>();
			// Example: 0.5 s plus 0.1 s gives 0.6 s, which outlasts both the 0.5 s header slide
			// and the 0.4 s card slide before the whole object goes.
			timer.timeOut = TransitionDuration + 0.1f;
			timer.useRealTime = true;
			
			// hide headers
			HideHeaders();
			
			// hide card
			HideCard(cardClone);
		}
		
	}
	
	/// <summary>
	/// Each left-button press advances one card while advanceCardOnMouseClick is true. Presses
	/// after the last card take ShowNextCard's teardown branch again, because MoveNext keeps
	/// returning false.
	/// </summary>
	private void Update() {
		
		if (advanceCardOnMouseClick == true) {
			if (Input.GetMouseButtonDown(0)) {
				ShowNextCard();
			}
		}
	}

	#endregion
	
}
