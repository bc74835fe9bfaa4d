using System;
using UnityEngine;

/// <summary>
/// The example host: registers a builder for each scene the game loads, loads the first scene and
/// runs frames, pressing where a player would, and prints what happens.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.RegisterAll();
        Application.LoadLevel(Scenes.First);
        Engine.Frame();
        Console.WriteLine("== scene: " + Application.loadedLevelName);
        Input.PressMouse(0);
        Engine.Frame();
        Input.ReleaseMouse(0);
        Engine.Frame();
        Console.WriteLine("== scene: " + Application.loadedLevelName);
        return 0;
    }
}
