/*
 * Declares the payload structs sent through EventManager for level end, alien spawns, new arcade
 * and total scores, and game-time pausing. Each struct wraps a single public field that its
 * constructor sets, so senders build one in a single expression.
 */
using UnityEngine;


// main game logic events
public struct LevelEndEvent : EventManager.Event
{
    public bool levelPassed;

    public LevelEndEvent(bool levelPassed)
    {
        this.levelPassed = levelPassed;
    }
}
public struct AlienSpawnedEvent : EventManager.Event
{
    public Alien alien;

    public AlienSpawnedEvent(Alien alien)
    {
        this.alien = alien;
    }
}

// score events
public struct NewArcadeScoreEvent : EventManager.Event
{
    public int score;

    public NewArcadeScoreEvent(int score)
    {
        this.score = score;
    }
}
public struct NewTotalScoreEvent : EventManager.Event
{
    public int score;

    public NewTotalScoreEvent(int score)
    {
        this.score = score;
    }
}

// pause events
public struct GameTimePausedEvent : EventManager.Event
{
    public bool pause;

    public GameTimePausedEvent(bool pause)
    {
        this.pause = pause;
    }
}
