using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Numbered windows, each a root object "Window(n)" sorted at its layerZ, holding a stack of
/// views. Window 4 holds the mask (z 99), 5 the top window (z 20), 6 the user package (z 1).
/// </summary>
public static class WindowManagerV2
{
    private class ViewEntry
    {
        public string name;
        public GameObject view;
    }

    private static readonly Dictionary<int, GameObject> _windows = new Dictionary<int, GameObject>();
    private static readonly Dictionary<int, List<ViewEntry>> _views = new Dictionary<int, List<ViewEntry>>();

    /// <summary>
    /// closeOthers closes every view of the window first; otherwise a view of that name already
    /// open there is returned. With sortByCanvas the view gets a Canvas of its own sorted above
    /// the views already in the window. createWindow and layerZ go to GetWindow.
    /// </summary>
    public static GameObject ShowView(string name, int window, bool closeOthers, bool sortByCanvas,
        bool createWindow = true, int layerZ = 0)
    {
        var root = GetWindow(window, createWindow, layerZ);
        if (root == null)
        {
            return null;
        }
        if (closeOthers)
        {
            CloseView(window);
        }
        var view = GetView(name, window);
        if (view != null)
        {
            view.SetActive(true);
            return view;
        }
        var list = _views[window];
        view = AssetUtils.AddViewByPrefab(AssetUtils.GetView(name), root);
        if (sortByCanvas)
        {
            var canvas = view.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = view.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = root.GetComponent<Canvas>().sortingOrder + list.Count;
        }
        list.Add(new ViewEntry { name = name, view = view });
        return view;
    }

    public static GameObject GetView(string name, int window)
    {
        List<ViewEntry> list;
        if (!_views.TryGetValue(window, out list))
        {
            return null;
        }
        list.RemoveAll(e => e.view == null);
        var entry = list.Find(e => e.name == name);
        return entry != null ? entry.view : null;
    }

    /// <summary>
    /// Closes every view of the window; the window root stays.
    /// </summary>
    public static void CloseView(int window)
    {
        List<ViewEntry> list;
        if (!_views.TryGetValue(window, out list))
        {
            return;
        }
        foreach (var entry in list)
        {
            if (entry.view != null)
            {
                Object.Destroy(entry.view);
            }
        }
        list.Clear();
    }

    /// <summary>
    /// Returns the window root, creating it when asked; layerZ is its sorting order, set when it
    /// is created.
    /// </summary>
    public static GameObject GetWindow(int window, bool create, int layerZ)
    {
        GameObject root;
        if ((!_windows.TryGetValue(window, out root) || root == null) && create)
        {
            root = new GameObject("Window(" + window + ")");
            root.AddComponent<Canvas>().sortingOrder = layerZ;
            _windows[window] = root;
            _views[window] = new List<ViewEntry>();
        }
        return root != null ? root : null;
    }
}
