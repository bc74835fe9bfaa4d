/// <summary>
/// The interface for a winning condition.
/// </summary>
public interface LevelWinCondition
{
	/// <summary>
	/// Determines if the level was completed .
	/// </summary>
	/// <returns>Is the level completed?</returns>
	bool LevelCompleted ();
}
