// What every test shares: one frame loop at a time, a fresh scene and data folder for each test,
// the editor's part of setting serialized fields, and linking flow canvases the way the node editor saves them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Nodes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MazeRunner.Tests
{
    public abstract class TestScene : IDisposable
    {
        protected TestScene()
        {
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
    }
}
