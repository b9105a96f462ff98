using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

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
        BattleScenes.Register();
    }

    static void BuildLoading()
    {
        GameObject canvas = Root("Canvas");
        Add<Image>(canvas, "Bg");
        Add<Image>(canvas, "Title");
        new GameObject("Loading").AddComponent<Loading>();
    }

    // The root GameCamera (kept across loads by SceneControl) holds the Canvas with every panel:
    // the menu's, the weapon slots and list, and the battle HUD.
    static void BuildMainScene()
    {
        GameObject gameCamera = new GameObject("GameCamera");
        gameCamera.AddComponent<Camera>();
        gameCamera.AddComponent<SceneControl>();
        GameObject canvas = Root("Canvas");
        canvas.transform.SetParent(gameCamera.transform, false);
        MenuScene.Build(canvas);
        WeaponListScene.Build(canvas);
        HudScene.Build(canvas);
    }
}
