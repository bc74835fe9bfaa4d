/// <summary>
/// The marker every event type implements, and the events that move the game between its scenes.
/// </summary>
public static partial class EventManager
{
    public interface Event
    {
    }
}

// scene flow events
public struct MainMenuStartEvent : EventManager.Event
{
}
public struct MainMenuLaunchEvent : EventManager.Event
{
}
public struct PreLevelLaunchEvent : EventManager.Event
{
}
public struct MovieLaunchEvent : EventManager.Event
{
}
public struct LevelLaunchEvent : EventManager.Event
{
}
public struct LevelStartEvent : EventManager.Event
{
}

// in-game events
public struct InGameStartEvent : EventManager.Event
{
}
public struct NewEnemyPathEvent : EventManager.Event
{
}
public struct BossAttackEvent : EventManager.Event
{
}
