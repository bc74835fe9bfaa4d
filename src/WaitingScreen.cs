/*
 * Keeps one loading screen alive across level loads: Awake registers the singleton and hides it,
 * Show displays it with an empty bar, UpdateProgressBar sets the fill, and the next loaded level
 * fills the bar and hides it again.
 */
using System.Linq;
using UnityEngine;

public class WaitingScreen : MonoBehaviour
{
    [SerializeField]
    private PackedSprite progressBarSprite;
    [SerializeField]
    private PackedSprite progressEndGlowSprite;

    private static WaitingScreen instance = null;
    public static WaitingScreen Instance
    {
        get
        {
            // Reports the error but still returns the null instance.
            if ( ! instance )
                AssertUtility.Error( "WaitingScreen instance is not valid. WaitingScreen is probably missing from the scene." );

            return instance;
        }
    }

    public static bool IsValid()
    {
        if ( instance )
            if ( instance.name == "WaitingScreen" )
                return true;
            else
                return false;
        else
            return false;
    }

    public void Show()
    {
        UpdateProgressBar( 0.0f );
        gameObject.SetActiveRecursively( true );
    }

    public void UpdateProgressBar( float currentProgress )
    {
        // Out-of-range progress is clamped, so 1.5 shows a full bar and -0.2 an empty one.
        float normalizedProgress = Mathf.Clamp( currentProgress, 0.0f, 1.0f );

        Vector3 endPosition = progressEndGlowSprite.transform.localPosition;
        progressBarSprite.TruncateRight( normalizedProgress );
        // The glow moves to the bar's truncated right edge, scaled by the bar's local scale so
        // both positions use the same local units.
        endPosition.x = progressBarSprite.BottomRight.x * progressBarSprite.transform.localScale.x;
        progressEndGlowSprite.transform.localPosition = endPosition;
    }

    void Awake()
    {
        // Make it survive a level load, hence display a progress bar
        DontDestroyOnLoad( this );

        // Enforce singleton
        if ( instance != null )
            AssertUtility.Error( "You can have only one WaitingScreen in the scene!" );
        else
            instance = this;

        gameObject.SetActiveRecursively( false );
    }

    void OnLevelWasLoaded()
    {
        // Level was loaded, so hide the progress bar, we are done
        UpdateProgressBar( 1.0f );
        gameObject.SetActiveRecursively( false );
    }
}
