using System;
using CNBUtil;
using EvveRix;
using FennoTro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part of the start: it provides the atlas prefabs, builds the start scene's
/// objects (the set-up and the loading view with the children it looks up), then runs frames
/// until the loading view has loaded the main scene and the game is loaded, or a frame limit.
/// </summary>
public static class Program
{
    private const int MaxFrames = 3000;
    private const string MainSceneName = "CNB_Main";
    private const string HomeViewName = "HomeView/PNBHomeView";

    /// <summary>
    /// The atlases CNBSpriteLoadHelper loads; each prefab carries a CNBSpriteData, here with no
    /// sprites since there is no art.
    /// </summary>
    private static readonly string[] AtlasNames =
    {
        "Bullet", "Game", "MainView", "DailyReward", "DailyTasks", "DiamondStore", "Map", "Rank"
    };

    public static int Main()
    {
        foreach (var atlasName in AtlasNames)
        {
            EngineLoop.CreatePrefab("Prefabs/Atlas/CNBAtlas" + atlasName).AddComponent<CNBSpriteData>().sprites = new Sprite[0];
        }
        CreateLoadingView();
        new GameObject("CNBGameSetUp").AddComponent<CNBGameSetUp>();

        var frame = 0;
        while (frame < MaxFrames && !StartComplete())
        {
            EngineLoop.Tick(1f / 60f);
            frame++;
        }

        if (StartComplete())
        {
            Console.WriteLine("Start complete after " + frame + " frames: scene " + MainSceneName + " loaded, game loaded, " + HomeViewName + " shown.");
            return 0;
        }
        Console.WriteLine("Start not complete after " + frame + " frames (active scene: \"" + SceneManager.GetActiveScene().name + "\", errors: " + EngineLoop.Errors.Count + ").");
        return 1;
    }

    private static bool StartComplete()
    {
        return SceneManager.GetActiveScene().name == MainSceneName && WindowManager.GetView(HomeViewName) != null;
    }

    /// <summary>
    /// The hierarchy is built on an inactive root so that the loading view's Awake, which runs on
    /// activation, finds its children and its no-network view.
    /// </summary>
    private static void CreateLoadingView()
    {
        var root = new GameObject("CNBLoadingView");
        root.SetActive(false);
        root.AddComponent<RectTransform>().sizeDelta = new Vector2(1080f, 1920f);
        new GameObject("Loading").AddComponent<RectTransform>().SetParent(root.transform, false);
        new GameObject("Process").AddComponent<RectTransform>().SetParent(root.transform, false);
        var noNetworkView = new GameObject("NoNetworkView");
        noNetworkView.transform.SetParent(root.transform, false);
        noNetworkView.SetActive(false);
        root.AddComponent<CNBLoadingView>().noNetworkView = noNetworkView.AddComponent<CNBWindowBase>();
        root.SetActive(true);
    }
}
