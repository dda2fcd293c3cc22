// The screen flow through the game's FlowLayerStack, FlowLayer, FlowState, EventTriggeredCondition and
// FlowEventRemapper, on canvases built the way the node editor saves them.
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace MazeRunner.Tests
{
    /// <summary>
    /// Each test gets a fresh ServiceLocator from the constructor. xUnit builds a new class
    /// instance per test, so services such as the music never carry over from one test to the next.
    /// </summary>
    public class FlowTests : TestScene
    {
        /// <summary>
        /// Two empty, distinct service types let each state start its own service and let the tests
        /// fetch each one by type from the locator.
        /// </summary>
        public class MenuMusic : BasicRunnableService { }
        public class GameMusic : BasicRunnableService { }

        public FlowTests()
        {
            ServiceLocator.Instance = new ServiceLocator();
        }

        /// <summary>
        /// Builds a two-state canvas whose first node, Menu, is where the layer starts, linked to
        /// Game only by a ToGame event; each state names the service type that runs while it is
        /// active.
        /// </summary>
        private static FlowCanvas MenuToGame()
        {
            var menu = State("Menu", null, typeof(MenuMusic));
            var game = State("Game", null, typeof(GameMusic));
            return Canvas("Base", new Node[] { menu, game }, On<ToGame>(menu, game));
        }

        /// <summary>
        /// Lists the display names of the active nodes in the layer's own node set, which is how
        /// the tests read which state a layer is in.
        /// </summary>
        private static string[] Active(FlowLayer layer)
        {
            return layer.AllNodes.Where(n => n.active).Select(n => n.DisplayName()).ToArray();
        }

        [Fact]
        public void PushedCanvasActivatesItsFirstStateOnACloneOfTheGraph()
        {
            var canvas = MenuToGame();
            var stack = Stack(canvas);

            var layer = stack.Peek();
            Assert.Equal(new[] { "Menu" }, Active(layer));
            // The layer runs on its own copy of the nodes, so the saved canvas must stay
            // untouched, with no active node.
            Assert.NotSame(canvas, layer.nodesInstance);
            Assert.DoesNotContain(canvas.EnumerateNodes(), n => n.active);
            Assert.True(layer.ActiveNodes.OfType<FlowState>().Single().IsInteractive);
        }

        [Fact]
        public void EventOnTheLayerChannelFollowsTheMatchingLinkOnly()
        {
            var layer = Stack(MenuToGame()).Peek();

            // ToMainMenu has no link out of Menu, so the state must not change; only the ToGame
            // link may fire.
            layer.RootCommunicationChannel.Invoke(new ToMainMenu());
            // A few frames give the layer time to handle the event before the check.
            FrameLoop.Run(3);
            Assert.Equal(new[] { "Menu" }, Active(layer));

            layer.RootCommunicationChannel.Invoke(new ToGame());
            FrameLoop.Run(3);
            Assert.Equal(new[] { "Game" }, Active(layer));
        }

        [Fact]
        public void StateServicesStartOnEntryAndStopOnLeaving()
        {
            var layer = Stack(MenuToGame()).Peek();
            // The services come from the same locator the states use, so their running flags show
            // which state is active.
            var menuMusic = ServiceLocator.Instance.Get<MenuMusic>();
            var gameMusic = ServiceLocator.Instance.Get<GameMusic>();
            Assert.True(menuMusic.IsRunning);
            Assert.False(gameMusic.IsRunning);

            layer.RootCommunicationChannel.Invoke(new ToGame());
            FrameLoop.Run(3);
            Assert.False(menuMusic.IsRunning);
            Assert.True(gameMusic.IsRunning);
        }

        [Fact]
        public void ClosingPopupSendsItsMappedResultToTheLayerBelow()
        {
            var stack = Stack(MenuToGame());
            var baseLayer = stack.Peek();

            var question = State("Question");
            var close = ScriptableObject.CreateInstance<Sticky.Utils.Flow.Close>();
            var popupCanvas = Canvas("Popup", new Node[] { question, close }, On<PopupRetry>(question, close));
            // The popup's filter maps PopupRetry to ToGame; both SerializedType fields are set
            // through their private typeName to the full type name, as the editor would save them.
            var entry = new FlowEventRemapper.Filter.FilterEntry { from = new SerializedType(), to = new SerializedType() };
            Set(entry.from, "typeName", typeof(PopupRetry).FullName);
            Set(entry.to, "typeName", typeof(ToGame).FullName);
            Set(popupCanvas.Filter, "mapping", new List<FlowEventRemapper.Filter.FilterEntry> { entry });

            var popup = stack.PushLayer(popupCanvas);
            FrameLoop.Run(3);
            Assert.Same(popup, stack.Peek());
            // While the popup is on top, the base layer keeps its state active but not
            // interactive.
            Assert.False(baseLayer.ActiveNodes.OfType<FlowState>().Single().IsInteractive);

            // The popup's own link takes PopupRetry to Close; closing pops the layer and passes
            // the event through the filter, so the layer below receives ToGame and moves from Menu
            // to Game.
            popup.RootCommunicationChannel.Invoke(new PopupRetry());
            FrameLoop.Run(5);
            Assert.Same(baseLayer, stack.Peek());
            // Unity's equality reports a destroyed object as null, which is how the test sees that
            // the popup layer was torn down.
            Assert.True(popup == null);
            Assert.Equal(new[] { "Game" }, Active(baseLayer));
        }
    }
}
