using System;
using System.Collections;
using UnityEngine;

public class DelayToInvoke {

    /// <summary>
    /// A coroutine that waits, then acts.
    /// </summary>
    public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds) {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }
}
