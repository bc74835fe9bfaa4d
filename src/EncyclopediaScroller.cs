/*
 * Builds a scrolling list of encyclopedia card backs and swaps a selected card for a full-screen
 * view of that card. Start creates one Encyclopedia screen and one list item per card from
 * Encyclopedia.BuildCards, and stores each card id in the item's Data. OpenCard hides the selected
 * item and shows its card by that id. HideCard or Escape undoes this. The hiddenCard field is the
 * state shared between these methods: while it is set, a card is open and its list item is
 * inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EncyclopediaScroller : MonoBehaviour
{
	[SerializeField]
	private Encyclopedia cardOpenedScreenPrefab;
	[SerializeField]
	private GameObject 	encyclopediaCardBack;
	[SerializeField]
	private GameObject	encyclopediaCardBackMobile;
	
	/// <summary>
	/// Taken from this GameObject in Start; OpenCard reads the selected item and its id from it.
	/// </summary>
	private UIScrollList scrollList;
	private Encyclopedia encyclopedia;
	/// <summary>
	/// The list item currently hidden because its card is open, or null when no card is open.
	/// </summary>
	private GameObject hiddenCard;
	
	#region inspector setup
	
	[SerializeField]
	private Color weaponSatelliteColor = Color.gray;
	[SerializeField]
	private Color resourceSatelliteColor = Color.gray;
	[SerializeField]
	private Color generatorColor = Color.gray;
	
#endregion inspector setup
	[SerializeField]
	private Color gorgColor = Color.gray;
	[SerializeField]
	private Color sundroidColor = Color.gray;
	[SerializeField]
	private Color brainriderColor = Color.gray;
	[SerializeField]
	private Color planetHabitatColor = Color.gray;
	[SerializeField]
	private Color satelliteHabitatColor = Color.gray;
	[SerializeField]
	private Color bombColor = Color.gray;
	[SerializeField]
	private Color arielleColor = Color.gray;
	[SerializeField]
	private Color adamColor = Color.gray;

	private void Start()
	{
		// The opened-card screen is created once and reused for every card; it becomes a sibling
		// of the scroller under the same parent.
		this.encyclopedia = (Encyclopedia) Instantiate(cardOpenedScreenPrefab);
		encyclopedia.transform.parent = this.transform.parent;
		
		scrollList = GetComponent<UIScrollList>();
		AssertUtility.IsValid(scrollList, gameObject, "scrollList");
		// A fixed seed makes the sequence of tilt angles below, and so the layout of the cards,
		// the same on every opening.
		UnityEngine.Random.seed = 24512623;
		List<EncyclopediaCardInfo> cardInfos = Encyclopedia.BuildCards(true);
		for (int i = 0; i< cardInfos.Count; i++)
		{
			IUIListObject cardItem;
			if (ComputerInfo.Instance.RunningOnMobile()) {
				cardItem = scrollList.CreateItem(encyclopediaCardBackMobile);	
			}
			else {
				cardItem = scrollList.CreateItem(encyclopediaCardBack);
			}
			// The card id stored here is cast back to string in OpenCard to pick the card to show.
			cardItem.Data = cardInfos[i].id;
			
			Transform cardGraphics = cardItem.gameObject.transform.FindChild("CardGraphics");
			
			// Each card sits a fifth of a unit further along z than the next: i = 0 gives 20, i =
			// 5 gives 19, i = 10 gives 18.
			float z = 20 - i / 5.0f;
			cardGraphics.localPosition = new Vector3(cardGraphics.localPosition.x,
													 cardGraphics.localPosition.y,
													 cardGraphics.localPosition.z + z);
														
			// Every card gets a random tilt of up to 5 degrees either way.
			float angle = UnityEngine.Random.Range(-5.0f, 5.0f);
			cardGraphics.localRotation = Quaternion.Euler(0, 0, angle);
			
			var spriteText = cardGraphics.gameObject.GetComponentInChildren<SpriteText>();
			Localizer.Instance.Resolve(cardInfos[i].nameTextId, ref spriteText, true);
			
			// Mobile card backs are not looked up for a selector frame, so they get no frame tint.
			if (ComputerInfo.Instance.RunningOnMobile()) {
				continue;
			}
				
			Transform selectorFrame = cardGraphics.gameObject.transform.FindChild("EncyclopediaSelectorFrames");

			PackedSprite packedSprite = selectorFrame.GetComponent<PackedSprite>();
			packedSprite.SetColor(ResolveFrameColor(cardInfos[i].group, cardInfos[i].specialType));
		}
	}
	
	/// <summary>
	/// The special type is checked after the group and wins over it: a Gorg card with special type
	/// Bomb gets bombColor. A card matching neither switch keeps gray.
	/// </summary>
	private Color ResolveFrameColor (EncyclopediaCardInfo.CardGroup group, EncyclopediaCardInfo.SpecialType specialType)
	{
		Color c = Color.gray;
		switch (group) {
		case EncyclopediaCardInfo.CardGroup.WeaponSatellite:	c = weaponSatelliteColor;		break;
		case EncyclopediaCardInfo.CardGroup.ResouceSatellite:	c = resourceSatelliteColor;		break;
		case EncyclopediaCardInfo.CardGroup.Generator:			c = generatorColor;				break;
		case EncyclopediaCardInfo.CardGroup.Gorg:				c = gorgColor;					break;
		case EncyclopediaCardInfo.CardGroup.BrainRider:			c = brainriderColor;			break;
		case EncyclopediaCardInfo.CardGroup.Sundroid:			c = sundroidColor;				break;
		default: break;
		}
		switch (specialType) {
		case EncyclopediaCardInfo.SpecialType.Bomb:				c = bombColor;					break;
		case EncyclopediaCardInfo.SpecialType.Adam:				c = adamColor;					break;
		case EncyclopediaCardInfo.SpecialType.Arielle:			c = arielleColor;				break;
		case EncyclopediaCardInfo.SpecialType.PlanetHabitat:	c = planetHabitatColor;			break;
		case EncyclopediaCardInfo.SpecialType.SatelliteHabitat:	c = satelliteHabitatColor;		break;
		default: break;
		}
		return c;
	}
	
	/// <summary>
	/// A card that was already open is restored to the list first, so that at most one list item is
	/// hidden at a time.
	/// </summary>
	private void OpenCard()
	{
		if (hiddenCard) {
			hiddenCard.SetActiveRecursively(true);
		}

		hiddenCard = scrollList.SelectedItem.gameObject;
		hiddenCard.SetActiveRecursively(false);
		
		encyclopedia.ShowCardById((string)scrollList.SelectedItem.Data);
	}
	

	/// <summary>
	/// Escape first closes an open card; only when no card is open does it close the whole
	/// encyclopedia through the CloseEncyclopediaButton in the scene.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{		
			if (hiddenCard) {
				HideCard();
			}
			else {
				
				CloseEncyclopediaButton closeEncyclopediaButton = (CloseEncyclopediaButton)FindObjectOfType(typeof(CloseEncyclopediaButton));
				closeEncyclopediaButton.Close();
			}
		}
	}
	
	/// <summary>
	/// Expects a card to be open, since it reactivates hiddenCard; Update checks this before
	/// calling it.
	/// </summary>
	public void HideCard()
	{	
		encyclopedia.HideCurrentCard();
		hiddenCard.SetActiveRecursively(true);
		hiddenCard = null;
	}
}
