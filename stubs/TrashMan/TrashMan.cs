// Stands in for the TrashMan pooling library: pools GameObjects by prefab name in recycle bins.
// An instance is named like its prefab; despawn parks it inactive under the TrashMan object and
// then raises its bin's onDespawnedEvent.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrashMan : MonoBehaviour
{
    public static TrashMan instance;
    public List<TrashManRecycleBin> recycleBinCollection = new List<TrashManRecycleBin>();

    private void Awake()
    {
        instance = this;
    }

    public static GameObject spawn(string gameObjectName, Vector3 position = default(Vector3))
    {
        if (instance == null)
        {
            instance = FindObjectOfType<TrashMan>();
            if (instance == null)
            {
                instance = new GameObject("TrashMan").AddComponent<TrashMan>();
            }
        }
        var bin = instance.FindBin(gameObjectName);
        if (bin == null)
        {
            Debug.Log("TrashMan: no recycle bin for " + gameObjectName);
            return null;
        }
        var go = bin.Spawn();
        go.transform.SetParent(null);
        go.transform.position = position;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// An object with no bin of its name is destroyed instead.
    /// </summary>
    public static void despawn(GameObject go)
    {
        var bin = instance != null ? instance.FindBin(go.name) : null;
        if (bin == null)
        {
            Destroy(go);
            return;
        }
        bin.Despawn(go, instance.transform);
    }

    private TrashManRecycleBin FindBin(string prefabName)
    {
        return recycleBinCollection.Find(bin => bin.prefab != null && bin.prefab.name == prefabName);
    }
}

[Serializable]
public class TrashManRecycleBin
{
    public GameObject prefab;
    public event Action<GameObject> onDespawnedEvent;

    private readonly List<GameObject> _inactive = new List<GameObject>();

    public GameObject Spawn()
    {
        _inactive.RemoveAll(go => go == null);
        if (_inactive.Count > 0)
        {
            var pooled = _inactive[_inactive.Count - 1];
            _inactive.RemoveAt(_inactive.Count - 1);
            return pooled;
        }
        var instance = UnityEngine.Object.Instantiate(prefab);
        instance.name = prefab.name;
        return instance;
    }

    /// <summary>
    /// Re-parents (keeping local values) before raising onDespawnedEvent, so handlers see the
    /// object already gone from its old parent but can still read its position and values.
    /// </summary>
    public void Despawn(GameObject go, Transform parent)
    {
        if (_inactive.Contains(go))
        {
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        if (onDespawnedEvent != null)
        {
            onDespawnedEvent(go);
        }
        // Pooled only after the handlers ran, so an object spawned by a handler is never this one.
        _inactive.Add(go);
    }
}
