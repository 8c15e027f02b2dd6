// A stand-in for the Unity engine's scene loading, which can't be had here: see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // The scenes in the build, each by the code that builds it.
    public static readonly Dictionary<string, Action> scenes = new();

    public static void LoadScene(string sceneName) => Engine.Load(scenes[sceneName]);
}
