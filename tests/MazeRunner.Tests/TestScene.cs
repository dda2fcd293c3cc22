// What every test shares: one frame loop at a time, a fresh scene and data folder for each test,
// the editor's part of setting serialized fields, and building and linking flow canvases the way the node editor saves them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MazeRunner.Tests
{
    public abstract class TestScene : IDisposable
    {
        protected TestScene()
        {
            // The first commit stops services and drops subscriptions in finalizers: the last test's run here, on this
            // thread and against a locator of their own, not on the finalizer thread in the middle of this test.
            ServiceLocator.Instance = new ServiceLocator();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            ServiceLocator.Instance = null;
            FrameLoop.Reset();
            string data = Path.Combine(Path.GetTempPath(), "mazerunner-tests", Guid.NewGuid().ToString("N"));
            System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        }

        public void Dispose()
        {
            FrameLoop.Reset();
        }

        protected static void Set(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException(field);
        }

        protected static Slot NewSlot(SlotProvider owner, Slot.Type type)
        {
            var slot = ScriptableObject.CreateInstance<Slot>();
            Set(slot, "_owner", owner);
            Set(slot, "_type", type);
            owner.AddSlot(slot);
            return slot;
        }

        protected static Link Connect(Slot from, SlotProvider to, params LinkCondition[] conditions)
        {
            var link = ScriptableObject.CreateInstance<Link>();
            Set(link, "fromSlot", from);
            Set(link, "toSlot", NewSlot(to, Slot.Type.IN));
            Set(link, "conditions", new List<LinkCondition>(conditions));
            Set(from, "links", new List<Link> { link });
            return link;
        }

        protected static Link On<T>(Node from, Node to) where T : FlowEvent
        {
            var type = new SerializedType();
            Set(type, "typeName", typeof(T).FullName);
            var condition = ScriptableObject.CreateInstance<EventTriggeredCondition>();
            Set(condition, "type", type);
            return Connect(NewSlot(from, Slot.Type.OUT), to, condition);
        }

        protected static T Make<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }

        protected static FlowState State(string name, Type[] actions = null, params Type[] services)
        {
            var state = ScriptableObject.CreateInstance<FlowState>();
            Set(state, "stateName", name);
            Set(state, "prefabs", new List<string>());
            Set(state, "actions", (actions ?? new Type[0]).Select(a => a.AssemblyQualifiedName).ToArray());
            Set(state, "runnableServices", services.Select(s => s.AssemblyQualifiedName).ToArray());
            return state;
        }

        // The first node is entered from the canvas's input slot.
        protected static FlowCanvas Canvas(string name, Node[] nodes, params Link[] transitions)
        {
            var canvas = ScriptableObject.CreateInstance<FlowCanvas>();
            canvas.name = name;
            var links = new List<Link> { Connect(NewSlot(canvas, Slot.Type.IN), nodes[0]) };
            links.AddRange(transitions);
            Set(canvas, "nodes", nodes.Select(n => new NodeCanvas.NodeEntry(n, Vector2.zero)).ToList());
            Set(canvas, "links", links.Select(l => new NodeCanvas.LinkEntry(l)).ToList());
            return canvas;
        }

        // A screen's canvas with a single state of the same name.
        protected static FlowCanvas Canvas(string name, params Type[] actions)
        {
            return Canvas(name, new Node[] { State(name, actions) });
        }

        // The scene's layer stack, its base layer pushed.
        protected static FlowLayerStack Stack(FlowCanvas baseLayer)
        {
            var stack = Make<FlowLayerStack>();
            Set(stack, "baseLayer", baseLayer);
            FrameLoop.Run(3);
            return stack;
        }
    }
}
