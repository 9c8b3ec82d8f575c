// Small working replacement of the Loom threading script (not served by any registry), with only the
// members the scripts call: StartSingleThread runs the action on a new thread; DispatchToMainThread
// queues it for the next frame.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public class Loom : MonoBehaviour {
    static Loom current;
    static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

    public static Thread StartSingleThread(Action action, ThreadPriority priority, bool startAutoMatically) {
        if (current == null) current = new GameObject("Loom").AddComponent<Loom>();
        Thread thread = new Thread(() => action()) { Priority = priority, IsBackground = true };
        if (startAutoMatically) thread.Start();
        return thread;
    }

    public static void DispatchToMainThread(Action action, bool waitForExecution, bool safeMode) => queue.Enqueue(action);

    void Update() {
        while (queue.TryDequeue(out Action action)) action();
    }
}
