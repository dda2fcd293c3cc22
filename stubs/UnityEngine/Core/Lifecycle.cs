// Part of the Unity stand-in: calls Awake, OnEnable, OnDisable and OnDestroy as components appear, change and go.
using System.Linq;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static void Added(Component component)
        {
            if (component is Behaviour behaviour)
            {
                FrameLoop.Register(behaviour);
                Refresh(behaviour);
            }
        }

        internal static void Refresh(Behaviour behaviour)
        {
            if (behaviour.destroyed || behaviour.owner == null)
            {
                return;
            }
            if (!behaviour.awoken && behaviour.owner.activeInHierarchy)
            {
                behaviour.awoken = true;
                Messages.Send(behaviour, "Awake");
            }
            bool shouldBeEnabled = behaviour.awoken && behaviour.isActiveAndEnabled && !behaviour.destroyed;
            if (shouldBeEnabled && !behaviour.enabledCalled)
            {
                behaviour.enabledCalled = true;
                Messages.Send(behaviour, "OnEnable");
            }
            else if (!shouldBeEnabled && behaviour.enabledCalled)
            {
                behaviour.enabledCalled = false;
                Messages.Send(behaviour, "OnDisable");
            }
        }

        internal static void HierarchyActivityChanged(GameObject root, bool nowActive)
        {
            var behaviours = root.Descendants(true).Where(go => go.activeSelf || go == root)
                .SelectMany(go => go.components.OfType<Behaviour>()).ToArray();
            if (!nowActive)
            {
                Coroutines.Stop(c => behaviours.Contains(c.owner));
            }
            foreach (var behaviour in behaviours)
            {
                Refresh(behaviour);
            }
        }

        internal static void Removed(Component component)
        {
            if (component is Behaviour behaviour)
            {
                if (behaviour.enabledCalled)
                {
                    behaviour.enabledCalled = false;
                    Messages.Send(behaviour, "OnDisable");
                }
                if (behaviour.awoken)
                {
                    Messages.Send(behaviour, "OnDestroy");
                }
                Coroutines.Stop(c => c.owner == behaviour);
                FrameLoop.Unregister(behaviour);
            }
        }
    }
}
