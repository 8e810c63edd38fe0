/*
 * A coroutine that waits in real time, unaffected by Time.timeScale, then runs an optional
 * callback. It must be started with StartCoroutine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CNBUtil
{
    public class CNBCoroutineUtil
    {   
        public static System.Collections.IEnumerator DelayAction(float time,Action callback)
        {
            yield return new WaitForSecondsRealtime(time);
            callback?.Invoke();
        }
    }
}
