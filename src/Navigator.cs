using UnityEngine;

/// <summary>
/// Each objective has a different navigation arrow.
/// This interface tells the NavigationArrowController which navigator to use to navigate the arrow.
/// </summary>
public interface Navigator
{
    /// <summary>
    /// Called to steer the navigation arrow for the current objective.
    /// </summary>
    void Navigate();
}
