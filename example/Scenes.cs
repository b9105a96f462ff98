using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene stand-ins: each builds the objects the scripts look up in that scene, with their
/// components and the references the scene file would set.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineHost.Scenes["Loading"] = BuildLoading;
        EngineHost.Scenes["MainScene"] = BuildMainScene;
    }

    static void BuildLoading()
    {
        GameObject canvas = SceneKit.Root("Canvas");
        SceneKit.Add<Image>(canvas, "Bg");
        SceneKit.Add<Image>(canvas, "Title");
        new GameObject("Loading").AddComponent<Loading>();
    }

    static void BuildMainScene()
    {
        GameObject gameCamera = new GameObject("GameCamera");
        gameCamera.AddComponent<Camera>();
        gameCamera.AddComponent<SceneControl>();
        SceneKit.Node(gameCamera, "Canvas");
    }
}
