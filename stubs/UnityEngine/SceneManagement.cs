// A plain stand-in for the Unity engine's scene loading, not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public int buildIndex { get; internal set; }
}

public static class SceneManager
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static Action builder;
    internal static bool pending;

    static Scene active;

    // The scene loads at the end of the frame, as in Unity.
    public static void LoadScene(int sceneBuildIndex)
    {
        active.buildIndex = sceneBuildIndex;
        pending = true;
    }

    public static Scene GetActiveScene()
    {
        return active;
    }

    // Destroys the scene, builds it again with the host's builder and wakes its scripts.
    internal static void Load()
    {
        pending = false;
        objects.ToList().ForEach(Object.Destroy);
        builder();
        Engine.All<MonoBehaviour>().ForEach(script => script.Send("Awake"));
    }
}
