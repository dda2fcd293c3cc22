// Stand-in for the native side of the SDKs: an SDK's answer reaches the game on the next frame, from a hidden object, as the plugins' messages from Java do.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SdkCallbacks : MonoBehaviour
{
    private static readonly Queue<Action> pending = new Queue<Action>();
    private static SdkCallbacks pump;

    public static void Send(Action answer)
    {
        pending.Enqueue(answer);
        if (pump == null)
        {
            pump = new GameObject("SdkCallbacks").AddComponent<SdkCallbacks>();
            DontDestroyOnLoad(pump.gameObject);
        }
    }

    private void Update()
    {
        for (int count = pending.Count; count > 0; count--)
        {
            pending.Dequeue()();
        }
    }
}
