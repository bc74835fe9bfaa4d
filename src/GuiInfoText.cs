/*
 * Shows the level's money on screen and keeps it current. Start writes the starting amount from
 * the current level's availableMoney. A coroutine then polls every UpdateDelay seconds until the
 * object is destroyed, and it rewrites the text only for the MoneyInfo field type and only when
 * the value has changed.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 	Displays level information on the gui in game.
/// </summary>
public class GuiInfoText : MonoBehaviour
{
	/// <summary>
	/// Delay of text update in seconds.
	/// </summary>
	private const float UpdateDelay = 0.1f;
	
	
	/// <summary>
	/// Gets or sets the type of information shown.
	/// </summary>
	[SerializeField]
	private FieldType infoFieldType = FieldType.HabitatInfo;
	
	
	/// <summary>
	/// Cleared in OnDestroy so that the polling loop ends.
	/// </summary>
	private bool doUpdate = true;
	
	private SpriteText text;
	
	private Faction habitatFaction;
	
	private MainGameLogic gameLogic;
	
	private LevelCycle levelCycle;

	/// <summary>
	/// Last value written to the text, so the text is reformatted only when the money actually
	/// changes.
	/// </summary>
	private float lastValue;

#region MonoBehaviour

	private void Start()
	{
		levelCycle = LevelCycle.Instance;
		
		this.text = GetComponent<SpriteText>();
		
		GameObject gameLogicObject = AssertUtility.CheckedFind(
			"GameLogic",
			gameObject,
			"AlienNavigator: game logic not found"
			);
		this.gameLogic = gameLogicObject.GetComponent<MainGameLogic>();
				
		this.habitatFaction = this.gameLogic.GetHabitat().GetComponent<Faction>();
		
		AssertUtility.IsValid(text, gameObject, "text");		
		AssertUtility.IsValid(habitatFaction, gameObject, "habitatFaction");		

        float value = levelCycle.CurrentLevel.availableMoney;
        lastValue = value;

		// format numbers without decimals
		text.Text = string.Format("{0:F0}", value);

		StartCoroutine(UpdateTexts());
	}
	
	private void OnDestroy()
	{
		doUpdate = false;
	}
	
#endregion MonoBehaviour
	
	private IEnumerator UpdateTexts()
	{
		while (doUpdate) {
			yield return new WaitForSeconds(UpdateDelay);
			
			// Other field types keep the text that Start wrote.
			if (infoFieldType == FieldType.MoneyInfo) {

                float value = levelCycle.ActiveLevelSession.Money;
                if (value != lastValue)
                {
                    // format numbers without decimals
					text.Text = string.Format("{0:F0}", value);
                    lastValue = value;
                }
            }
		}
	}
	
	/// <summary>
	/// Only MoneyInfo changes behaviour in this class; the other values leave the text as Start set
	/// it.
	/// </summary>
	private enum FieldType
	{
		MoneyInfo,
		ResearchInfo,
		WaveInfo,
		HabitatInfo
	}
}
