using UnityEngine;

/// <summary>
/// The scene builders: each creates only the objects the scripts look up in that scene, with the
/// components and field values a scene would give them. No scene files, no art.
/// </summary>
public static class Scenes
{
    public const string First = "Intro";

    public static void RegisterAll()
    {
        Engine.RegisterScene(First, BuildIntro);
        Engine.RegisterScene("MainMenu", () => new GameObject("MainMenu"));
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>The first scene: the objects that live across scenes, and the intro.</summary>
    public static void BuildIntro()
    {
        GameObject waiting = new GameObject("WaitingScreen");
        waiting.active = false;
        Child(waiting, "ProgressBar").AddComponent<PackedSprite>();
        Child(waiting, "ProgressEndGlow").AddComponent<PackedSprite>();
        Set(waiting.AddComponent<WaitingScreen>(), "progressBarSprite", waiting.transform.FindChild("ProgressBar").GetComponent<PackedSprite>());
        Set(waiting.GetComponent<WaitingScreen>(), "progressEndGlowSprite", waiting.transform.FindChild("ProgressEndGlow").GetComponent<PackedSprite>());
        waiting.active = true;

        new GameObject("IntroLoader").AddComponent<IntroLoader>();
    }

    /// <summary>Sets a serialized field, as the scene file would.</summary>
    public static void Set(object target, string field, object value)
    {
        System.Type t = target.GetType();
        System.Reflection.FieldInfo f = null;
        for (; f == null && t != null; t = t.BaseType)
            f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        f.SetValue(target, value);
    }
}
