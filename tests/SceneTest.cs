using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene at time 0, with empty PlayerPrefs in a file of the tests'.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Scene.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "cube-story-tests.json");
        PlayerPrefs.DeleteAll();
    }

    // What the scripts log while the action runs.
    protected static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    // Builds an object inactive and then activates it, so that its scripts wake with their fields
    // set, as they do in a scene.
    protected static GameObject Spawn(string name, Action<GameObject> build)
    {
        GameObject spawned = new GameObject(name);
        spawned.SetActive(false);
        build(spawned);
        spawned.SetActive(true);
        return spawned;
    }

    protected static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");
    }
}
