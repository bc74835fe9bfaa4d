/*
 * Applies a parameter set to nearby factions for a fixed time, then removes itself. Update starts
 * the PerformAreaChecks coroutine whenever no check is pending, so entering and leaving are tested
 * about once per areaCheckDelay. Factions with an enabled tag that come in range get
 * EnterAreaOfEffect with this instance's id and join affectedFactions; those out of range or
 * destroyed are dropped, and the live ones get LeaveAreaOfEffect. When the timer passes duration,
 * Remove releases the remaining factions, stops particle emission and the loops, and destroys the
 * object after particleFadeoutDelay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AreaOfEffect : MonoBehaviour
{
    [SerializeField]
    private float range = 1.0f;
    [SerializeField]
    private float duration = 5.0f;
    [SerializeField]
    private bool affectAliens = false;
    [SerializeField]
    private bool affectAlienProjectiles = false;
    [SerializeField]
    private bool affectSatellites = false;
    [SerializeField]
    private bool affectThisObject = true;
    [SerializeField]
    private float particleFadeoutDelay = 1.0f;
    [SerializeField]
    private QualityDependentCreator visualEffect;
    [SerializeField]
    private AreaOfEffectParams areaOfEffectParameters;
    /// <summary>
    /// Factions currently under this effect; each entry got EnterAreaOfEffect once and must get
    /// LeaveAreaOfEffect with the same id unless it has been destroyed.
    /// </summary>
    private List<Faction> affectedFactions = new List<Faction>();
    [SerializeField]
    private AudioSource startSound;
    [SerializeField]
    private AudioSource activeSound;
    [SerializeField]
    private AudioSource endSound;
    [SerializeField]
    private AudioSource applyEffectSound;
    private float timer = 0.0f;
    private Transform cachedTransform;
    private bool destructing = false;
    /// <summary>
    /// True when no area-check coroutine is running; PerformAreaChecks clears it on entry and sets
    /// it back at its end, so Update never runs two checks at once.
    /// </summary>
    private bool updatePending = true;
    private float areaCheckDelay = 0.1f;
    private int id; // Unique id
    private ParticleEmitter[] particleEmitters;
    private GameObject effectHost;
    private AudioSource activeSoundHandle = null;
    private AudioSource applyEffectSoundHandle = null;

    // This can be queried by units to determine if they are in the range of this area of effect,
    // without being actually affected by effect, so they can even be out of the area and still
    // affected by it (there may be delay)
    public float Range
    {
        get { return range; }
    }

    void Start()
	{
        cachedTransform = transform;

        // Instantiate visual representation, if any
        if( visualEffect )
        {
            effectHost = new GameObject( "AoE_Visuals(" + gameObject.name + ")" );
            visualEffect.SpawnInstance( transform.position, transform.rotation, effectHost.transform );
            particleEmitters = effectHost.GetComponentsInChildren<ParticleEmitter>();
            // Parented only after spawning so the visuals follow the area; the emitters gathered
            // above are the ones Remove stops.
            effectHost.transform.parent = transform;
        }

        AudioManager.Instance.PlayOneShotEffect( startSound );
    }

    void Awake()
    {
        // Awake runs before Start, so the id exists before any faction is entered; the static
        // counter gives ids 1, 2, 3 in order of creation across all instances.
        aoeIdCounter++;
        id = aoeIdCounter;
    }

    void ApplyEffect( Faction faction )
    {
        AssertUtility.IsValid( faction, gameObject, "faction" );
        
            // Tell faction to apply this effect
            affectedFactions.Add( faction );
            // The id lets the faction tell this area apart from others it is inside, and the same
            // id is passed later to LeaveAreaOfEffect.
            faction.EnterAreaOfEffect( areaOfEffectParameters, id );
    }

    bool IsInRange( Faction faction )
    {
        // Strict comparison: with range 1.0, a faction exactly 1.0 away counts as out of range and
        // leaves.
        if( Vector3.Magnitude( faction.transform.position - cachedTransform.position ) < range )
            return true;
        else
            return false;
    }

    void CheckExitingFactions()
    {
        // Exiting factions
        List<Faction> exitingFactions = new List<Faction>();
        // A destroyed faction is dropped without any LeaveAreaOfEffect call; only live factions
        // that are out of range are told.
        foreach( Faction faction in affectedFactions )
        {
            // Possibility that faction has been removed (destroyed), check this
            if( !faction )
                exitingFactions.Add( faction );
            else
                if( !IsInRange( faction ) )
            {
                exitingFactions.Add( faction );
                faction.LeaveAreaOfEffect( id );
            }
        }

        // Removal happens after the loop above, since removing from a List while enumerating it
        // with foreach throws.
        foreach( Faction exitingFaction in exitingFactions )
        {
            affectedFactions.Remove( exitingFaction );
        }
    }

    void CheckEnteringFactions()
    {
        // Affect factions
        if( affectAliens )
        {
            GameObject[] aliens = TransformUtility.TaggedGameObjectsInRange( cachedTransform.position, range, "Alien", null );
            foreach( GameObject alien in aliens )
            {
                // With affectThisObject false, the area's own GameObject is skipped when it
                // carries a matching tag.
                if( ( affectThisObject || ( alien != gameObject ) ) )
                {
                    Faction faction = alien.GetComponent<Alien>();
                    // Contains keeps an already affected faction from getting EnterAreaOfEffect a
                    // second time on the next check.
                    if( !affectedFactions.Contains( faction ) )
                        ApplyEffect( faction );
                }
            }
        }

        if( affectAlienProjectiles )
        {
            GameObject[] projectiles = TransformUtility.TaggedGameObjectsInRange( cachedTransform.position, range, "AlienProjectile", null );
            foreach( GameObject projectile in projectiles )
            {
                if( ( affectThisObject || ( projectile != gameObject ) ) )
                {
                    Faction faction = projectile.GetComponent<Projectile>();
                    if( !affectedFactions.Contains( faction ) )
                       ApplyEffect( faction );
                }
            }
        }

        if( affectSatellites )
        {
            GameObject[] satellites = TransformUtility.TaggedGameObjectsInRange( cachedTransform.position, range, "Satellite", null );
            foreach( GameObject satellite in satellites )
            {
                if( ( affectThisObject || ( satellite != gameObject ) ) )
                {
                    Faction faction = satellite.GetComponent<Satellite>();
                    if( !affectedFactions.Contains( faction ) )
                        ApplyEffect( faction );
                }
            }
        }
    }

    IEnumerator PerformAreaChecks()
    {
        updatePending = false;

        CheckEnteringFactions();

        // The apply-effect loop starts when the first faction is affected, and the handle check
        // keeps later checks from starting it again.
        if( ( affectedFactions.Count > 0 ) && ( ! applyEffectSoundHandle ) )
        	applyEffectSoundHandle = AudioManager.Instance.PlayLoop( applyEffectSound, gameObject );

        // The check is split into two half delays: with areaCheckDelay 0.1, entries are tested at
        // 0 s, exits at 0.05 s, and the next cycle can start after 0.1 s.
        yield return new WaitForSeconds( areaCheckDelay / 2.0f );

        CheckExitingFactions();

        // The loop stops only once every affected faction has left or been destroyed.
        if( affectedFactions.Count == 0 )
        {
        	AudioManager.Instance.Stop( applyEffectSoundHandle );
        	applyEffectSoundHandle = null;
        }

        yield return new WaitForSeconds( areaCheckDelay / 2.0f );

        updatePending = true;
    }

    private static int aoeIdCounter = 0;

	void Remove()
	{
        // Setting destructing first stops Update from starting new checks or calling Remove again
        // on later frames.
        destructing = true;

        // Tell all factions, that are still in the area, that we are leaving
            foreach( Faction faction in affectedFactions )
                if( faction ) // it is also possible that faction has been removed (destroyed), so check
                    faction.LeaveAreaOfEffect( id );
        // Emptied so that a check still running, or the Remove that OnDestroy makes, tells no one again.
        affectedFactions.Clear();

        if( visualEffect )
        {
            // Emission is switched off instead of destroying the host at once, so live particles
            // can fade out during particleFadeoutDelay.
            foreach( ParticleEmitter emitter in particleEmitters )
            if( emitter )
                emitter.emit = false;

            Destroy( effectHost, particleFadeoutDelay );
        }

        if( (applyEffectSoundHandle) )
        {
        	AudioManager.Instance.Stop( applyEffectSoundHandle );
        	applyEffectSoundHandle = null;
    	}

    	// The end sound plays only if the active loop was running and this component is enabled.
    	if( (activeSoundHandle) && (enabled) )
        {
        	AudioManager.Instance.Stop( activeSoundHandle );
        	activeSoundHandle = null;
        	AudioManager.Instance.PlayOneShotEffect( endSound );
    	}

    	// Uses the same delay as the visuals above.
    	Destroy( gameObject, particleFadeoutDelay );
	}

    void OnDestroy()
    {
    	// The handles are cleared first, so the Remove called from here skips stopping the loops
    	// and playing the end sound.
    	activeSoundHandle = null;
    	applyEffectSoundHandle = null;
        Remove();
    }

    void Update()
    {
	    // The active loop starts only after the start sound is absent or finished, and not once the
	    // area is being removed. The handle check keeps it from starting twice.
	    if( ( ! startSound ) || ( ! startSound.isPlaying ) )
		    if( ! activeSoundHandle && ! destructing )
			    activeSoundHandle = AudioManager.Instance.PlayLoop( activeSound, gameObject );

        if( ! destructing )
        {
            if( updatePending )
                StartCoroutine( PerformAreaChecks() );

            // Remove runs on the first frame where the accumulated time exceeds duration; with
            // duration 5.0 and 0.02 s frames that is after about 250 frames.
            timer += Time.deltaTime;
            if( timer > duration )
                Remove();
        }
    }

    void OnDrawGizmos()
    {
        // Draws the range as a wire sphere in the editor, matching the distance IsInRange uses.
        Gizmos.color = new Color( 1.0f, 0.6f, 0.6f, 0.5f );
        Gizmos.DrawWireSphere( transform.position, range );
    }

}
