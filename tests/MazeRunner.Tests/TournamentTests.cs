// The tournament panel as the game joins it: the user service the locator serves (signing in through the
// Facebook stand-in and the backend stand-in, started here on a free port), the score service and the
// avatar icons.
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Unity;
using MazeRunner.Server;
using Sticky.Utils;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MazeRunner.Tests
{
    public class TournamentTests : TestScene, IDisposable
    {
        private readonly Backend server;

        public TournamentTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new Backend(port, ".");
            _ = Task.Run(server.Run);
            Configuration.ServerUrl = "http://127.0.0.1:" + port + "/";
            FB.LogOut();
            ServiceLocator.Instance = new ServiceLocator();
        }

        public new void Dispose()
        {
            server.Stop();
            FB.LogOut();
            base.Dispose();
        }

        private static void RunUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 30, "timed out; last answer: " + Web.lastParsedText);
                FrameLoop.Step();
                Thread.Sleep(1);
            }
        }

        // One row of the panel, its widgets as the scene holds them.
        private static TournamentScore Row(string name)
        {
            var row = Make<TournamentScore>(name);
            foreach (var text in new[] { "rank", "userName", "score" })
            {
                Set(row, text, new GameObject(text).AddComponent<LocalizedText>());
            }
            Set(row, "scoreImage", new GameObject("scoreImage").AddComponent<Image>());
            Set(row, "scoreRewardImage", new GameObject("scoreRewardImage").AddComponent<Image>());
            return row;
        }

        private static string Text(TournamentScore row, string field)
        {
            return ((LocalizedText)typeof(TournamentScore).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(row)).text;
        }

        [Fact]
        public void ThePanelShowsTheSignedInPlayersNameAndYouWhenSignInFails()
        {
            bool renamed = false;
            ServiceLocator.Instance.Get<PELSARAUserService>().RenameCurrentUser("Ana", success => renamed = success);
            RunUntil(() => renamed);
            var go = new GameObject("Tournament");
            go.SetActive(false);
            var panel = go.AddComponent<TournamentUI>();
            var you = Row("You");
            var friends = Enumerable.Range(0, 4).Select(i => Row("Friend" + i)).ToArray();
            Set(panel, "yourScore", you);
            Set(panel, "scores", friends);

            go.SetActive(true);
            RunUntil(() => Text(you, "userName") == "Ana");
            // The backend keeps no friends lists, so no standings are asked for and the rows stay as they were.
            FrameLoop.Run(3);
            Assert.True(string.IsNullOrEmpty(Text(you, "rank")));
            Assert.All(friends, row => Assert.True(row.gameObject.activeSelf));

            ServiceLocator.Instance.Get<PELSARALoginService>().Logout((success, error, data) => { });
            server.Stop();
            go.SetActive(false);
            go.SetActive(true);
            RunUntil(() => Text(you, "userName") == "You");
        }
    }
}
