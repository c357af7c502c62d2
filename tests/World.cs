// The world each test plays in: the example host's scenes and persistent objects, a fresh data folder,
// and the frames run as the host runs them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time because the host, scenes, input and console are shared static state.
/// </summary>
public abstract class World : IDisposable
{
    /// <summary>
    /// A new folder for each test, since xUnit builds a new instance for every test.
    /// </summary>
    protected readonly string dataPath = Directory.CreateTempSubdirectory("beatemup").FullName;

    protected World()
    {
        // Reset comes first, so nothing from an earlier test remains when the new data path and
        // empty save are set.
        Host.Reset();
        Application.persistentDataPath = dataPath;
        SaveDataManager.SetActiveSlot(-1, new SaveData());
        // A fixed seed makes the random draws repeat from run to run.
        UnityEngine.Random.InitState(1);
        // Prefabs are static, so they are loaded once for all tests.
        if (Assets.AxeProjectile == null)
        {
            Assets.LoadPrefabs();
        }
        Scenes.Register();
        Scenes.CreatePersistent();
        Step();
    }

    public void Dispose()
    {
        Host.Reset();
        // Deletes the folder along with everything saved in it.
        Directory.Delete(dataPath, true);
    }

    protected static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Step();
        }
    }

    // A button held for one frame, as the host's `press`
    protected static void Press(string button)
    {
        Input.Hold(button);
        Step();
        Input.Release(button);
    }

    protected static void Hold(string button, int frames, float value = 1)
    {
        Input.Hold(button, value);
        Step(frames);
        Input.Release(button);
    }

    // Loads a scene at once, as a scene transition ends, and starts its objects
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Step(2);
    }

    // Runs frames until the condition holds, failing after the limit
    protected static void StepUntil(Func<bool> condition, int limit = 3000)
    {
        for (int i = 0; i < limit && !condition(); i++)
        {
            Host.Step();
        }
        // Checked once more, so a condition met on the last frame still passes.
        Assert.True(condition(), "not reached in " + limit + " frames");
    }

    protected static T Find<T>(string name = null) where T : Component
    {
        // Returns the first match, or null when there is none.
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => name == null || c.name == name);
    }

    protected static string Animation(Component actor)
    {
        return actor.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state.GetCurrent(0).Animation.Name;
    }
}
