// The start: the host's main scene boots the game through FlowLayerStack and InitializationService.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using MazeRunner.Host;
using Sticky.Utils.Dailies;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace MazeRunner.Tests
{
    public class StartTests : TestScene
    {
        [Fact]
        public void InitializationServiceWaitsForTheConfigSyncThenPushesTheBaseLayer()
        {
            var log = new List<string>();
            Application.LogCallback record = (text, trace, type) => log.Add(text);
            Application.logMessageReceived += record;
            FlowLayerStack stack;
            string server = Configuration.ServerUrl;
            Configuration.ServerUrl = "http://127.0.0.1:9/";
            try
            {
                ServiceLocator.Instance = new ServiceLocator();
                Ship("BaseLayer", Canvas("BaseLayer"));
                stack = MainScene.Load();
                var clock = Stopwatch.StartNew();
                while (stack.Peek()?.name != "BaseLayer" && clock.ElapsedMilliseconds < 10000)
                {
                    FrameLoop.Step();
                    Thread.Sleep(2);
                }
            }
            finally
            {
                Application.logMessageReceived -= record;
                Configuration.ServerUrl = server;
            }
            int synced = log.FindIndex(l => l.EndsWith("Config sync complete."));
            int complete = log.FindIndex(l => l.EndsWith("Initialization complete!"));
            Assert.Contains(log, l => l.StartsWith("[ConfigDataManager] Sync of GameSettings.json failed, the shipped copy stays"));
            Assert.InRange(synced, 0, complete);
            Assert.Equal("BaseLayer", stack.Peek().name);
            var built = (IDictionary)typeof(ServiceLocator).GetField("services", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ServiceLocator.Instance);
            Assert.True(built.Contains(typeof(TimedEventService)), "the start builds the timed events when the sync ends");
        }
    }
}
