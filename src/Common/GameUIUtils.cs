using System.Collections.Generic;
using UnityEngine;

public static class GameUIUtils
{
    /// <summary>
    /// The root and every descendant, active or not, keyed by name. Where names repeat, the first
    /// met in a depth-first walk from the root is kept.
    /// </summary>
    public static Dictionary<string, GameObject> CollectAllGameObjects(GameObject root)
    {
        var all = new Dictionary<string, GameObject>();
        Collect(root.transform, all);
        return all;
    }

    private static void Collect(Transform node, Dictionary<string, GameObject> all)
    {
        if (!all.ContainsKey(node.name))
        {
            all.Add(node.name, node.gameObject);
        }
        for (var i = 0; i < node.childCount; i++)
        {
            Collect(node.GetChild(i), all);
        }
    }
}
