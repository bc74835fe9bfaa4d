/*
 * Moves an alien along a navigation path each frame and flags when it comes within a set radius of
 * the habitat. Start caches the transform, habitat position, habitat and level from the game logic
 * object. Update first tests the kill-zone distance, then hands movement either to an assigned
 * Navigator or, if a path is set, to the subclass's Navigate. MoveOnSpline advances the path time
 * so that the world-space speed stays about the same however densely the path's points are spaced,
 * and MoveAroundHabitat circles the habitat. Start must run before MoveOnSpline, since
 * MoveOnSpline uses the cached transform and level.
 */
using UnityEngine;

public abstract class AlienNavigator : MonoBehaviour
{
	/// <summary>
	/// Look-ahead step in path time, used to measure how much world distance a small slice of path
	/// time covers.
	/// </summary>
	private const float DerivationTimeAccuracy = 0.1f;

	[SerializeField]
	private float habitatKillZoneRadius = .5f;
    [SerializeField]
    private float speedOnSpline = 1.0f;
    [SerializeField]
    private float speedInKillzone = 1.0f;
	
	
    [System.NonSerialized]
    public NavigationPath navigationPath = null;
    [System.NonSerialized]
    public Wavelet hostWavelet = null;

    private Vector3 currentNavigationPoint = Vector3.zero;

	private float navigationTime = 0;
	/// <summary>
	/// Last nonzero distance measured over the look-ahead step; it starts at 1.
	/// </summary>
	private float previousValidTangentMagnitude = 1;
	private Vector3 habitatPosition = Vector3.zero;

    private float speedFactor = 1.0f;

    private bool killzoneReached = false;
	private Transform cachedTransform;
	private Habitat habitat;
    private IngameLevel ingameLevel;
    private Navigator navigator;

    public float SpeedOnSpline
    {
        get { return this.speedOnSpline; }
    }

    public float NavigationTime
    {
        get { return this.navigationTime; }
        set { this.navigationTime = value; }
    }

    public float SpeedFactor 
    {
        get { return this.speedFactor; }
        set { this.speedFactor = value; }
    }

    protected Vector3 HabitatPosition
    {
        get { return this.habitatPosition; }
    }

    protected Habitat TargetHabitat
    {
        get { return this.habitat; }
    }

    public NavigationPath GetNavigationPath()
    {
        return this.navigationPath;
    }

	public bool InKillZone()
	{
		return this.killzoneReached;
	}

    public void SetNavigator(Navigator navigator)
    {
        this.navigator = navigator;
    }

	protected abstract void Navigate();

	public void MoveAroundHabitat()
	{
		// RotateAround takes degrees, so speedInKillzone is in degrees per second about the
		// vertical axis through the habitat.
		this.transform.RotateAround (this.habitatPosition, Vector3.up, Time.deltaTime * this.speedInKillzone);
	}

    protected void MoveOnSpline()
    {
        // Despite its name, this holds the path point one look-ahead step ahead, not a direction.
        Vector3 tangent = this.navigationPath.NavigationPointAt(this.navigationTime + DerivationTimeAccuracy);
        float deltaTangentLength = (tangent - this.currentNavigationPoint).magnitude;

        // If the look-ahead point equals the current point, the path time does not advance this
        // frame, which also avoids dividing by zero.
        if (deltaTangentLength > 0)
        {
            this.previousValidTangentMagnitude = deltaTangentLength;
            // Dividing by the distance covered over 0.1 time units turns a world speed into a time
            // step. Example: 0.1 time units spanning 2 world units, with all speed factors at 1
            // and deltaTime 0.02, gives 0.02 / 2 * 0.1 = 0.001 time, which is 0.02 world units per
            // frame, or 1 unit per second.
            this.navigationTime += Time.deltaTime / this.previousValidTangentMagnitude * AlienNavigator.DerivationTimeAccuracy * this.speedOnSpline * this.speedFactor * this.ingameLevel.AlienSpeedFactor;
        }

		this.currentNavigationPoint = this.navigationPath.NavigationPointAt(this.navigationTime);

		this.cachedTransform.LookAt(this.currentNavigationPoint);
		this.cachedTransform.position = this.currentNavigationPoint;
    }

    void Start()
    {
		this.cachedTransform = this.transform;
        MainGameLogic logic = AssertUtility.CheckedFind("GameLogic", gameObject, "AlienNavigator: game logic not found").GetComponent<MainGameLogic>();
        this.habitatPosition = logic.GetHabitatPosition();
        this.habitat = logic.GetHabitat();
        this.ingameLevel = logic.GetIngameLevel();
	}

    void Update()
    {
		if(!this.killzoneReached)
		{
			float distanceToHabitat = Vector3.Distance(this.habitatPosition, this.cachedTransform.position);
			
			if(distanceToHabitat <= this.habitatKillZoneRadius)
			{
				this.killzoneReached = true;
				// The flag is set before the message, so OnKillZoneReached is sent only once. No
				// component has to handle it.
				this.SendMessage("OnKillZoneReached", SendMessageOptions.DontRequireReceiver);
			}
		}

        // When an external Navigator is set, it fully replaces this one's movement, even when no
        // path is set.
        if (this.navigator != null)
        {
            navigator.Navigate();
        }
        else if (this.navigationPath)
        {
            this.Navigate();
        }
    }

    void OnDrawGizmos()
    {
        if (this.killzoneReached)
        {
            Gizmos.color = new Color(1, 0, 0, .5F);
            Gizmos.DrawWireSphere(this.habitatPosition, this.habitatKillZoneRadius);
        }
    }
}
