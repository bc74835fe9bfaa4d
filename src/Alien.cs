#define DEBUGLOGGING

using UnityEngine;

public class Alien : Faction
{
    /** The amount of score points to be given to the player
     * after destruction of this alien
     */
    [SerializeField]
	private int scoreValue;
	/** The amount of money to be given to the player
	 * after destruction of this alien
	 */
	[SerializeField]
	private int moneyBounty;
	/** The race of the alien.
	 * This value is useful to help the player finding counter
	 * measurements for the shields of this alien race
	 */
	[SerializeField]
	public Race race;
	/** Used to define which achievement the player will receive
	 * if he destroys a boss alien. 
	 */
	[SerializeField]
	public Achievements.AchievementType destructAchievement;

	/** The particle trail of the alien
	 */
	[SerializeField]
	private QualityDependentCreator trailEffect;

	public int MoneyBounty {
		get {
			return moneyBounty;
		}
	}

	public int ScoreValue {
		get {
			return scoreValue;
		}
	}

	// The navigator is used to determinate the navigation speed
	// of the alien. It's not strictly necessary.
	private AlienNavigator navigator;

	/// <summary>
	/// An alien counts as a boss whenever it has any achievement other than None set.
	/// </summary>
	public bool IsBoss()
	{
		return (destructAchievement != Achievements.AchievementType.None);
	}

	protected override void OnDestruct()
	{
		LevelCycle.Instance.ActiveLevelSession.ChangeMoney(this.moneyBounty);
        StatisticsCollector.Instance.AlienDestroyed(this);
        if(destructAchievement != Achievements.AchievementType.None)
        {
            EventManager.Send(new AchievementEvent(Achievements.GetId(destructAchievement)));
        }
	}

	protected override void OnEnterAreaOfEffect()
	{
        if(navigator)
        {
            // The area speed factor only reaches the alien through the navigator; without one,
            // areas do not change its speed.
            navigator.SpeedFactor = this.CumulativeAreaOfEffect.MovementSpeedFactorInArea;
        }
    }

	protected override void OnLeaveAreaOfEffect()
	{
	    if (this.navigator)
	    {
	        this.navigator.SpeedFactor = this.CumulativeAreaOfEffect.MovementSpeedFactorInArea;
	    }
	}

	// Use this for initialization
	void Start() {
		// Runs the Faction setup first so the damage difficulty factor is set before any damage
		// can arrive.
		base.Start();
		navigator = GetComponent<AlienNavigator>();  // Optional component
        EventManager.Send(new AlienSpawnedEvent(this));

		// The bounty is scaled once here, so OnDestruct later pays the level-adjusted amount; the
		// level's AlienBountyFactor, e.g. 0.5, turns a bounty of 10 into 5, cast down toward zero.
		moneyBounty = (int)(moneyBounty * MainGameLogic.FindGameLogic().GetIngameLevel().AlienBountyFactor);

		if (trailEffect) 
		{
			trailEffect.SpawnInstance (this.transform.position, Quaternion.identity, this.transform);
		}
	}

	void Update()
	{
		// Area damage is given per second; scaling by the frame time spreads it evenly, e.g. 4 per
		// second at 0.02 s per frame deals 0.08 per frame.
		if(this.CumulativeAreaOfEffect.damagePerSecondInArea.Physical > 0 ||
			this.CumulativeAreaOfEffect.damagePerSecondInArea.Energy > 0)
		{
			Damage damage = new Damage()
			{
				Physical = this.CumulativeAreaOfEffect.damagePerSecondInArea.Physical * Time.deltaTime,
				Energy = this.CumulativeAreaOfEffect.damagePerSecondInArea.Energy * Time.deltaTime
			};

			ApplyTypedDamage(damage);
		}
	}

    protected override void OnApplyDamage(Damage damage)
    {
        // The health check comes after the damage was applied, so this counts only the hit that
        // brought health to zero.
        if (IsDead() && damage.weaponType == Damage.WeaponType.BeamLink)
        {
            StatisticsCollector.Instance.AlienDestroyedWithBeamLink();
        }
    }

    public enum Race
	{
		Gorg,
		Sundroid,
		Brain
	}
}
