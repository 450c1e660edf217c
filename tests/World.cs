using System.Reflection;
using UnityEngine;
using Xunit;

// The scripts keep static singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from a fresh stand-in world.</summary>
public static class World
{
    /// <summary>A fresh world with a scene of the test's own, built as the engine loads a scene (fields set before Awake).</summary>
    public static void Scene(System.Action build)
    {
        Host.Reset();
        Host.Load("Test", build);
    }

    /// <summary>The example's launch scene handed on to the game scene, level 1, after its first frame.</summary>
    public static void Game()
    {
        Host.Reset();
        LevelSelectController.selectedLevel = 1;
        GameScene.Launch();
        Host.Frame();
    }

    /// <summary>Calls a script's message or context-menu method (private ones too), as the engine or the editor does.</summary>
    public static object Send(object script, string method, params object[] args) =>
        script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(script, args);
}
