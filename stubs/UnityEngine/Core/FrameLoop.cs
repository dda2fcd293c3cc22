// Part of the Unity stand-in: the frame loop that a host drives, calling Start, Update, coroutines, LateUpdate and OnGUI
// in Unity's order and destroying objects at the end of the frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class FrameLoop
    {
        public const float DefaultDeltaTime = 1f / 60f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();

        public static bool QuitRequested { get; internal set; }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            objects.Remove(go);
        }

        internal static void Register(Behaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        internal static void Unregister(Behaviour behaviour)
        {
            behaviours.Remove(behaviour);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return objects.ToArray();
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        public static int Run(int maxFrames, float deltaTime = DefaultDeltaTime)
        {
            int frames = 0;
            while (!QuitRequested && frames < maxFrames)
            {
                Step(deltaTime);
                frames++;
            }
            return frames;
        }

        public static void Step(float deltaTime = DefaultDeltaTime)
        {
            Time.Advance(deltaTime);
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.startPending && behaviour.awoken && behaviour.isActiveAndEnabled)
                {
                    behaviour.startPending = false;
                    var routine = Messages.Invoke(behaviour, "Start") as System.Collections.IEnumerator;
                    if (routine != null && behaviour is MonoBehaviour mono)
                    {
                        Coroutines.Start(mono, routine, "Start");
                    }
                }
            }
            // No FixedUpdate is sent here. Unity calls FixedUpdate on its fixed timestep before
            // Update.
            Broadcast("Update");
            Coroutines.Resume(false);
            Broadcast("LateUpdate");
            Broadcast("OnGUI");
            Coroutines.Resume(true);
            foreach (var pending in destroys.Where(d => d.Value <= Time.time).ToArray())
            {
                destroys.Remove(pending);
                if (pending.Key != null)
                {
                    pending.Key.DestroyNow();
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.startPending && behaviour.isActiveAndEnabled && !behaviour.destroyed)
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            objects.Clear();
            behaviours.Clear();
            destroys.Clear();
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            GUILayout.Reset();
            QuitRequested = false;
        }
    }
}
