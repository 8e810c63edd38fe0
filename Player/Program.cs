using System;
using EvveRix;
using FennoTro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part of the start: builds the start scene's objects (the set-up and the
/// loading view with the children it looks up), then runs frames until the loading view has
/// loaded the main scene and the game is loaded, or the frame limit is reached.
/// </summary>
public static class Program
{
    private const int MaxFrames = 3000;
    private const string MainSceneName = "CNB_Main";
    private const string HomeViewName = "HomeView/PNBHomeView";

    public static int Main()
    {
        var mainSceneLoaded = false;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == MainSceneName)
            {
                mainSceneLoaded = true;
            }
        };

        CreateLoadingView();
        new GameObject("CNBGameSetUp").AddComponent<CNBGameSetUp>();

        var frame = 0;
        while (frame < MaxFrames && !(mainSceneLoaded && WindowManager.GetView(HomeViewName) != null))
        {
            EngineLoop.Tick(1f / 60f);
            frame++;
        }

        if (mainSceneLoaded && WindowManager.GetView(HomeViewName) != null)
        {
            Console.WriteLine("Start complete after " + frame + " frames: scene " + MainSceneName + " loaded, game loaded, " + HomeViewName + " shown.");
            return 0;
        }
        Console.WriteLine("Start not complete after " + frame + " frames (main scene loaded: " + mainSceneLoaded + ").");
        return 1;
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
        var noNetwork = new GameObject("NoNetworkView");
        noNetwork.transform.SetParent(root.transform, false);
        noNetwork.SetActive(false);
        root.AddComponent<CNBLoadingView>().noNetworkView = noNetwork.AddComponent<CNBWindowBase>();
        root.SetActive(true);
    }
}
