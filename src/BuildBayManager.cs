using UnityEngine;

/// <summary>
/// The in-level build bay beside PointerControls: one button for each satellite chosen for the
/// level (in arcade, the level's first AvailableBuildBaySlots satellites). A press selects the
/// satellite when it is affordable; PointerControls then places it, and the bay builds it into the
/// slot and pays for it from the level session.
/// </summary>
public class BuildBayManager : MonoBehaviour
{
	[SerializeField]
	private GameObject satelliteScrollerPrefab;

	private Satellite selectedSatellite = null;
	private bool bayCreated = false;

	public void BuildSelectedSatellite(SatelliteSlot slot)
	{
		if (!selectedSatellite || !slot.IsFree() || !Pay(selectedSatellite))
			return;

		GameObject built = (GameObject)Instantiate(selectedSatellite.gameObject, slot.transform.position, slot.transform.rotation);
		built.name = selectedSatellite.name;
		slot.SetSatellite(built);
		Satellite satellite = built.GetComponent<Satellite>();
		satellite.MaxRankForThisSatellite = selectedSatellite.MaxRankForThisSatellite;
		StatisticsCollector.Instance.SatelliteBuilt(satellite);
		Debug.Log("Built " + built.name + " into " + TransformUtility.ComposeFullName(slot.gameObject));
	}

	public void BuildBomb(Satellite bomb, Vector3 position)
	{
		if (!Pay(bomb))
			return;

		GameObject built = (GameObject)Instantiate(bomb.gameObject, position, Quaternion.identity);
		built.name = bomb.name;
		StatisticsCollector.Instance.SatelliteBuilt(built.GetComponent<Satellite>());
	}

	private bool Pay(Satellite satellite)
	{
		LevelSession session = LevelCycle.Instance.ActiveLevelSession;
		if (!session.CheckMoneyAvailable(satellite.moneyToBuy))
			return false;
		session.ChangeMoney(-satellite.moneyToBuy);
		return true;
	}

	private void SelectSatellite(Satellite satellite)
	{
		if (!LevelCycle.Instance.ActiveLevelSession.CheckMoneyAvailable(satellite.moneyToBuy))
		{
			Debug.Log("Not enough money for " + satellite.name);
			return;
		}
		selectedSatellite = satellite;
		SendMessage("SatelliteSelected", satellite);
	}

	private void ClearSelectedSatellite()
	{
		selectedSatellite = null;
	}

	/** The bay is made on the first frame, after every Start has set up the level's satellites. */
	private void Update()
	{
		if (bayCreated)
			return;
		bayCreated = true;

		Satellite[] satellites = LevelCycle.Instance.SelectedSatellites;
		if (satellites.Length == 0 || LevelCycle.Instance.ActiveLevelSession.CurrentGameMode == LevelSession.GameMode.Arcade)
		{
			LevelParameters level = LevelCycle.Instance.CurrentLevel;
			satellites = new Satellite[Mathf.Min(level.AvailableBuildBaySlots, level.AvailableSatellites.Length)];
			System.Array.Copy(level.AvailableSatellites, satellites, satellites.Length);
		}

		GameObject scroller = (GameObject)Instantiate(satelliteScrollerPrefab);
		scroller.transform.parent = MainGameLogic.FindGameLogic().transform;
		UIScrollList scrollList = scroller.GetComponent<UIScrollList>();
		foreach (Satellite satellite in satellites)
		{
			Satellite buildable = satellite;
			IUIListObject item = scrollList.CreateItem(satellite.infoElements.scrollListItem);
			item.AddInputDelegate(delegate (ref POINTER_INFO ptr)
			{
				if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
					SelectSatellite(buildable);
			});
		}
		GetComponent<PointerControls>().SetIngameControlsActive();
	}
}
