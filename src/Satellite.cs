/*
 * Abstract base for player satellites, built on Faction. It handles the money side of repair,
 * upgrade and sale through the active level session, along with their sounds, statistics and
 * effects. An upgrade replaces this object with the upgraded prefab in the same parent and slot,
 * carrying over the rank limit, the damage taken and the part rotations. Each frame, Update
 * applies per-second area-of-effect damage scaled by frame time, and repeats a warning sound while
 * health stays under a quarter of maximum.
 */
using UnityEngine;


[System.Serializable]
public class InfoElements
{
    [SerializeField]
    public GameObject scrollListItem;
}

public abstract class Satellite : Faction
{
    /// <summary>
    /// Ranks run from FirstRankIndex to Ranks inclusive, that is 1 to 3; the rank-limit setter
    /// clamps values into this range.
    /// </summary>
    public const int Ranks = 3;
    public const int FirstRankIndex = 1;

    private const float DamageWarningThreshold = 0.25f;     // warning threshold for ratio remaining_health / max_health
    private const float DamageWarningInterval = 4f;         // delay between damage warnings when a sat is below the threshold

    [SerializeField]
    public InfoElements infoElements;
    [SerializeField]
    public int repairPrice = 50;
    [SerializeField]
    public int upgradePrice = 100;
    [SerializeField]
    public int moneyToBuy;
    [SerializeField]
    public int moneyFromSale;
    [SerializeField]
    private int rank = 1;
    [SerializeField]
    private GameObject upgradedSatellitePrefab = null;
    /// <summary>
    /// Starts at 1, so Upgradeable stays false until a caller raises the limit.
    /// </summary>
    private int maxRankForThisSatellite = 1;
    [SerializeField]
    private QualityDependentCreator upgradeSatelliteEffect = null;
    [SerializeField]
    private QualityDependentCreator repairSatelliteEffect = null;

    [SerializeField]
    private GameObject model;
    public GameObject Model
    {
        get
        {
            return model;
        }
    }

    public int MaxRankForThisSatellite
    {
        get
        {
            return maxRankForThisSatellite;
        }
        set
        {
            // Out-of-range values are clamped rather than rejected: 5 becomes 3 and 0 becomes 1.
            maxRankForThisSatellite = Mathf.Clamp(value, FirstRankIndex, Ranks);
        }
    }

    private float lastDamageWarningTime = 0;

    private SatelliteSlot satelliteSlot;

    public void SetSatelliteSlot(SatelliteSlot slot)
    {
        satelliteSlot = slot;
    }

    public SatelliteSlot GetSatelliteSlot()
    {
        return satelliteSlot;
    }

    public void InstantRepair()
    {
        Debug.Log("repair satellite");

        // Repair restores MaxHealth in one step. It is skipped entirely, with no sound, when
        // repair is disallowed or money is short.
        if (AllowRepair && repairPrice <= LevelCycle.Instance.ActiveLevelSession.Money)
        {
            Heal(MaxHealth);
            LevelCycle.Instance.ActiveLevelSession.ChangeMoney(-repairPrice);
            AudioManager.Instance.PlayOneShotEffect(AudioEffects.Instance.guiButtonSatelliteRepair);
            StatisticsCollector.Instance.SatelliteRepaired(this);

            if (repairSatelliteEffect)
            {
                repairSatelliteEffect.SpawnInstance(transform.position, Quaternion.identity, transform);
            }
        }
    }

    public void Upgrade()
    {
        // Only the prefab and the money are checked here; the rank limit is checked by
        // Upgradeable.
        if ((upgradedSatellitePrefab != null) && (upgradePrice <= LevelCycle.Instance.ActiveLevelSession.Money))
        {
            Debug.Log("upgrade satellite");
            LevelCycle.Instance.ActiveLevelSession.ChangeMoney(-upgradePrice);

            AudioManager.Instance.PlayOneShotEffect(AudioEffects.Instance.guiButtonSatelliteUpgrade);

            StatisticsCollector.Instance.SatelliteUpgraded(this, rank);

			GameObject newObject = (GameObject)Instantiate(upgradedSatellitePrefab, this.transform.position + this.transform.position, this.transform.rotation);
			newObject.name = base.gameObject.name;

            newObject.transform.parent = base.gameObject.transform.parent;
            // Resetting the local position places the new object at the parent's origin,
            // regardless of the position passed to Instantiate.
            newObject.transform.localPosition = Vector3.zero;
			CopyRotation(gameObject.transform,newObject.transform);

            if (satelliteSlot)
            {
                satelliteSlot.SetSatellite(newObject);
            }

            Satellite satellite = newObject.GetComponent<Satellite>();
            satellite.MaxRankForThisSatellite = MaxRankForThisSatellite;

            // Keeps the absolute damage taken: 40 of 100 health, moved onto a prefab with 150
            // maximum, becomes 90.
            satellite.Health = Health + (satellite.MaxHealth - MaxHealth);

            if (upgradeSatelliteEffect)
            {
                upgradeSatelliteEffect.SpawnInstance(transform.position, Quaternion.identity, newObject.transform);
            }

            Destroy(this.gameObject);
        }
    }

	/// <summary>
	/// Recursively copies local rotations onto the new hierarchy, matching children by name; a
	/// source child with no same-named target child is skipped along with its subtree.
	/// </summary>
	void CopyRotation(Transform source, Transform target)
	{
		target.transform.localRotation = source.localRotation ;
		for (int i = 0; i < source.childCount; ++i)
		{
			Transform childSource = source.GetChild(i);
			Transform childTarget = target.transform.FindChild(childSource.name) ;
			if (childTarget)
			{
				CopyRotation(childSource,childTarget);
			}
		}
	}

    public bool Upgradeable()
    {
        if ((upgradedSatellitePrefab != null) && rank < maxRankForThisSatellite)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A sale always pays moneyFromSale and destroys the object; no condition is checked.
    /// </summary>
    public void Sell()
    {
        LevelCycle.Instance.ActiveLevelSession.ChangeMoney(moneyFromSale);

        AudioManager.Instance.PlayOneShotEffect(AudioEffects.Instance.guiButtonSatelliteSell);

        StatisticsCollector.Instance.SatelliteSold(this);

        Destroy(this.gameObject);
    }

    protected override void OnEnterAreaOfEffect()
    {

    }

    protected override void OnLeaveAreaOfEffect()
    {

    }

    /// <summary>
    /// Sealed so subclasses cannot replace the destruction statistics report.
    /// </summary>
    protected override sealed void OnDestruct()
    {
        StatisticsCollector.Instance.SatelliteDestroyed(this);
    }

    protected void Start()
    {
        base.Start();
    }

    private void Update()
    {
        if (CumulativeAreaOfEffect.damagePerSecondInArea.Physical > 0 || CumulativeAreaOfEffect.damagePerSecondInArea.Energy > 0)
        {
            Damage damage = new Damage();
            
            // Area damage is stored per second, so multiplying by deltaTime spreads it across
            // frames; at 10 per second and 0.02 seconds a frame, this applies 0.2.
            damage.Physical = CumulativeAreaOfEffect.damagePerSecondInArea.Physical * Time.deltaTime;
            damage.Energy = CumulativeAreaOfEffect.damagePerSecondInArea.Energy * Time.deltaTime;

            ApplyTypedDamage(damage);
        }

        // Timed with real time since startup, so the four-second spacing ignores time scaling; no
        // warning plays while GameTime is paused.
        if (Health < DamageWarningThreshold * MaxHealth && !GameTime.Paused && Time.realtimeSinceStartup > lastDamageWarningTime + DamageWarningInterval)
        {
            AudioManager.Instance.PlayOneShotEffect(AudioEffects.Instance.satelliteDamagewarning);
            lastDamageWarningTime = Time.realtimeSinceStartup;
        }
    }
}
