using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click listener added to any object; a click calls onClick with that object.
/// </summary>
public class CustomEventListener : MonoBehaviour, IPointerClickHandler
{
    public Action<GameObject> onClick;

    public static CustomEventListener Get(GameObject go)
    {
        var listener = go.GetComponent<CustomEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<CustomEventListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
