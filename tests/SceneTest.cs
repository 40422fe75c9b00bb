using System;
using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new scene on the frame loop's thread, a root that stays inactive until the test
/// has set the serialized fields, and a new persistent data folder.
/// </summary>
public abstract class SceneTest
{
    protected readonly GameObject Root;

    protected SceneTest()
    {
        Host.Install();
        SceneManager.LoadScene("test");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Root = new GameObject("Root", typeof(RectTransform));
        Root.SetActive(false);
    }

    protected static T Run<T>(UniTask<T> task)
    {
        var awaiter = task.GetAwaiter();
        Host.RunUntil(() => awaiter.IsCompleted);
        return awaiter.GetResult();
    }

    protected static void Run(UniTask task)
    {
        var awaiter = task.GetAwaiter();
        Host.RunUntil(() => awaiter.IsCompleted);
        awaiter.GetResult();
    }

    protected T Add<T>(string name = null) where T : Component => AppScene.Add<T>(Root.transform, name ?? typeof(T).Name);
}
