/*
 * Holds the current target of a ray effect and calls the subclass's EnableEffect when the target
 * appears, disappears or changes.
 */
using UnityEngine;

public abstract class RayRenderer : MonoBehaviour
{
    public Transform ActiveTarget
    {
        set { activeTarget = value; }
        get { return activeTarget; }
    }

    // Does this tower have a target?
    public bool HasTarget
    {
        get {
            if( activeTarget )
                return true;
            else
                return false;
        }
    }

    void OnDrawGizmos()
    {
        if( activeTarget )
        {
            Gizmos.color = new Color( 0.0f, 0.0f, 1.0f, 0.5f );
            Gizmos.DrawWireSphere( activeTarget.transform.position, 0.04f );
            Gizmos.DrawLine( transform.position + gameObject.transform.rotation * rayOffsetFromShooter, activeTarget.transform.position );
        }
    }

    public void SetTarget( Transform target )
    {
        // Something changed
        bool willHaveTarget = false;
        bool targetChanged = false;

        if( target )
            willHaveTarget = true;
        else
            willHaveTarget = false;

        if( ActiveTarget != target )
            targetChanged = true;

        ActiveTarget = target;

        // EnableEffect runs only on a change: null to a target enables, a target to null disables,
        // target A to B calls it with true again, and setting the same target does nothing.
        if( targetChanged )
        {
            EnableEffect( willHaveTarget );
        }
    }

    protected abstract void EnableEffect( bool enable );

    private Transform activeTarget;
    private Vector3 rayOffsetFromShooter = new Vector3( 0.0f, 0.0f, 0.0f );
}
