using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action after a delay in scaled time.
/// </summary>
public class DelayInvokeUtils : MonoSingleton<DelayInvokeUtils>
{
    public static IEnumerator DelayToInvokeDo(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    public void DelayInvoke(Action action, float seconds)
    {
        StartCoroutine(DelayToInvokeDo(action, seconds));
    }
}
