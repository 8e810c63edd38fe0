using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// The transform as the RectTransform a UI object carries; null for a plain Transform.
    /// </summary>
    public static RectTransform ConvertRectTransform(this Transform t)
    {
        return t as RectTransform;
    }
}
