using UnityEngine;

/// <summary>
/// Loads prefabs and sprites from Resources, each kind under its own root. The Get* methods return
/// the loaded prefab itself; callers instantiate it (directly or through AddViewByPrefab).
/// </summary>
public static class AssetUtils
{
    private const string ViewRoot = "Prefabs/View/";
    private const string GameRoot = "Prefabs/Game/";
    private const string ParticleRoot = "Prefabs/Particle/";
    private const string SpriteRoot = "Sprites/";

    /// <summary>
    /// arg2 is always passed null, and nothing is rendered here, so correctShader has no effect.
    /// </summary>
    public static GameObject GetView(string path, object arg2 = null, bool correctShader = false)
    {
        return Resources.Load<GameObject>(ViewRoot + path);
    }

    public static GameObject GetGame(string path)
    {
        return Resources.Load<GameObject>(GameRoot + path);
    }

    public static GameObject GetParticle(string path)
    {
        return Resources.Load<GameObject>(ParticleRoot + path);
    }

    public static Sprite GetSprite(string path)
    {
        return Resources.Load<Sprite>(SpriteRoot + path);
    }

    public static GameObject AddViewByPrefab(GameObject prefab, GameObject parent)
    {
        return Object.Instantiate(prefab, parent.transform);
    }
}
