using UnityEngine;

/** An attacker navigator is responsible for moving a certain alien following a
 * path on a spline an attacking the main habitat at the end. If the alien reaches
 * the habitat it will move around on a small sphere around the habitat.
 */ 
public class AttackerNavigator : AlienNavigator
{
    /// <summary>
    /// Always launch when navigation path is not empty.
    /// </summary>
    protected override void Navigate()
    {
        // Once the kill zone is reached the alien circles the habitat and never returns to the
        // path.
        if (this.InKillZone())
        {
            this.MoveAroundHabitat();
        }
        else
        {
            this.MoveOnSpline();
        }
    }
}
