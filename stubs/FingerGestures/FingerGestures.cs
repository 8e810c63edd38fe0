// Stands in for the FingerGestures input library: each detector sends its message to its target.
// Input comes from the test or host (a device): call Raise on one detector, or the static
// FingerGestures.FingerDown/FingerUp to reach every enabled detector, as a real touch does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Finger
{
    public Vector2 Position;
}

public class FingerDownEvent
{
    public Finger Finger;
}

public class FingerUpEvent
{
    public Finger Finger;
}

public class DragGesture
{
    public Vector2 Position;
}

public static class FingerGestures
{
    internal static readonly List<GestureDetector> Detectors = new List<GestureDetector>();

    public static void FingerDown(Vector2 position)
    {
        RaiseAll<FingerDownDetector>(d => d.Raise(position));
    }

    public static void FingerUp(Vector2 position)
    {
        RaiseAll<FingerUpDetector>(d => d.Raise(position));
    }

    private static void RaiseAll<T>(Action<T> raise) where T : GestureDetector
    {
        Detectors.RemoveAll(detector => detector == null);
        foreach (var detector in Detectors.ToArray())
        {
            if (detector is T)
            {
                raise((T)detector);
            }
        }
    }
}

public abstract class GestureDetector : MonoBehaviour
{
    protected void OnEnable()
    {
        FingerGestures.Detectors.Add(this);
    }

    protected void OnDisable()
    {
        FingerGestures.Detectors.Remove(this);
    }

    protected void Send(GameObject target, string message, object gesture)
    {
        if (enabled && gameObject.activeInHierarchy)
        {
            (target != null ? target : gameObject).SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class FingerDownDetector : GestureDetector
{
    public GameObject MessageTarget;

    public void Raise(Vector2 position)
    {
        Send(MessageTarget, "OnFingerDown", new FingerDownEvent { Finger = new Finger { Position = position } });
    }
}

public class FingerUpDetector : GestureDetector
{
    public GameObject MessageTarget;

    public void Raise(Vector2 position)
    {
        Send(MessageTarget, "OnFingerUp", new FingerUpEvent { Finger = new Finger { Position = position } });
    }
}

public class DragRecognizer : GestureDetector
{
    public GameObject EventMessageTarget;

    public void Raise(Vector2 position)
    {
        Send(EventMessageTarget, "OnDrag", new DragGesture { Position = position });
    }
}
