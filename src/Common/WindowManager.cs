using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named views, each shown at most once, placed under one root object per layer. Layer 10, the
/// only one the game uses, has the root "Window(Normal)".
/// </summary>
public static class WindowManager
{
    private const int NormalLayer = 10;

    private static readonly Dictionary<string, GameObject> _views = new Dictionary<string, GameObject>();
    private static readonly Dictionary<int, GameObject> _layerRoots = new Dictionary<int, GameObject>();

    /// <summary>
    /// A view already open under this name is re-activated and returned instead of a new one.
    /// </summary>
    public static GameObject ShowView(string name, int layer = NormalLayer)
    {
        var view = GetView(name);
        if (view == null)
        {
            view = AssetUtils.AddViewByPrefab(AssetUtils.GetView(name), GetLayerRoot(layer));
            _views[name] = view;
        }
        view.SetActive(true);
        return view;
    }

    public static GameObject GetView(string name)
    {
        GameObject view;
        if (_views.TryGetValue(name, out view) && view != null)
        {
            return view;
        }
        _views.Remove(name);
        return null;
    }

    public static void CloseView(string name)
    {
        var view = GetView(name);
        if (view != null)
        {
            Object.Destroy(view);
            _views.Remove(name);
        }
    }

    /// <summary>
    /// Windows and views share one register, so this closes the view open under that name.
    /// </summary>
    public static void CloseWindow(string name)
    {
        CloseView(name);
    }

    public static Vector2 GetDesignResolution()
    {
        return new Vector2(1080, 1920);
    }

    private static GameObject GetLayerRoot(int layer)
    {
        GameObject root;
        if (!_layerRoots.TryGetValue(layer, out root) || root == null)
        {
            root = new GameObject(layer == NormalLayer ? "Window(Normal)" : "Window(Layer" + layer + ")");
            root.AddComponent<Canvas>().sortingOrder = layer;
            _layerRoots[layer] = root;
        }
        return root;
    }
}
