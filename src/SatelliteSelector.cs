using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pre-level choice of satellites. It lists the level's available satellites; a press on one
/// chooses it while build bay slots remain. A press on a chosen satellite assigns it one of the
/// available upgrades (raising its rank cap) while it can take more, and after that takes it out
/// of the choice again. The choice is kept in LevelCycle.SelectedSatellites, in selector order.
/// </summary>
public class SatelliteSelector : MonoBehaviour
{
	[SerializeField]
	private UIScrollList satelliteList;

	private List<Satellite> chosen = new List<Satellite>();
	private int assignedUpgrades = 0;

	/** Satellites are listed and built cheapest first. */
	public static int SatelliteOrderNumber(Satellite satellite)
	{
		return satellite.moneyToBuy;
	}

	public Satellite[] ChosenSatellites()
	{
		return chosen.ToArray();
	}

	/** Upgrades the player has and this level allows, less those assigned. */
	public int AvailableUpgrades
	{
		get
		{
			int allowed = Mathf.Min(LevelCycle.Instance.ActiveLevelSession.TotalUpgradePoints, LevelCycle.Instance.CurrentLevel.MaxAvailableUpgrades);
			return allowed - assignedUpgrades;
		}
	}

	private void Start()
	{
		AssertUtility.IsValid(satelliteList, gameObject, "satelliteList");
		List<Satellite> available = new List<Satellite>(LevelCycle.Instance.CurrentLevel.AvailableSatellites);
		available.Sort(delegate (Satellite a, Satellite b) { return SatelliteOrderNumber(a).CompareTo(SatelliteOrderNumber(b)); });
		foreach (Satellite satellite in available)
		{
			Satellite choice = satellite;
			choice.MaxRankForThisSatellite = Satellite.FirstRankIndex;
			IUIListObject item = satelliteList.CreateItem(satellite.infoElements.scrollListItem);
			item.AddInputDelegate(delegate (ref POINTER_INFO ptr)
			{
				if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
					Press(choice);
			});
		}
		LevelCycle.Instance.SelectedSatellites = new Satellite[0];
	}

	private void Press(Satellite satellite)
	{
		if (!chosen.Contains(satellite))
		{
			if (chosen.Count < LevelCycle.Instance.CurrentLevel.AvailableBuildBaySlots)
				chosen.Add(satellite);
		}
		else if (AvailableUpgrades > 0 && satellite.MaxRankForThisSatellite < Satellite.Ranks)
		{
			satellite.MaxRankForThisSatellite++;
			assignedUpgrades++;
		}
		else
		{
			assignedUpgrades -= satellite.MaxRankForThisSatellite - Satellite.FirstRankIndex;
			satellite.MaxRankForThisSatellite = Satellite.FirstRankIndex;
			chosen.Remove(satellite);
		}

		chosen.Sort(delegate (Satellite a, Satellite b) { return SatelliteOrderNumber(a).CompareTo(SatelliteOrderNumber(b)); });
		LevelCycle.Instance.SelectedSatellites = chosen.ToArray();
	}
}
