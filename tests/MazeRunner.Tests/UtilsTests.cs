// The framework utilities as the game's own classes use them: a button sending the flow event its
// SerializedType names, an eased width animation, the masked tuning numbers of the maze, and a flow
// layer removed when its outro ends within the frame.
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MazeRunner.Tests
{
    /// <summary>
    /// Each test drives one framework utility through the game's own classes. A button sends a new
    /// event of the type its SerializedType names on the channel registered with it. An image's
    /// width eases towards its target over the configured seconds. The maze configuration keeps its
    /// tuning numbers. Removing a flow layer whose outro ends at once empties the stack and
    /// destroys the layer within one frame. Unity objects are built inactive, and their private
    /// fields are filled through Set before activation, so that Awake and OnEnable see a complete
    /// setup.
    /// </summary>
    public class UtilsTests : TestScene
    {
        /// <summary>
        /// Builds a SerializedType that resolves by the given type name, set straight into its
        /// private field.
        /// </summary>
        private static SerializedType TypeNamed(string name)
        {
            var type = new SerializedType();
            Set(type, "typeName", name);
            return type;
        }

        [Fact]
        public void ButtonEventSenderSendsANewEventOfTheConfiguredType()
        {
            var go = new GameObject("button");
            // Unity holds back Awake on an inactive object, so the button and event type are wired
            // before the sender starts up.
            go.SetActive(false);
            var button = go.AddComponent<Button>();
            var sender = go.AddComponent<ButtonEventSender>();
            Set(sender, "button", button);
            Set(sender, "eventOnClick", TypeNamed(typeof(ToGame).FullName));
            go.SetActive(true);
            var channel = new EventDispatcher("test");
            // The sender posts on this channel, so the subscription below sees exactly what a
            // click produces.
            sender.RegisterCommunicationChannel(channel);
            ToGame received = null;
            channel.Subscribe<ToGame>(e => received = e);

            button.onClick.Invoke();

            Assert.NotNull(received);
        }

        [Fact]
        public void AnimateImageWidthEasesOutTowardsItsTarget()
        {
            var go = new GameObject("bar");
            go.SetActive(false);
            var image = go.AddComponent<Image>();
            image.rectTransform.sizeDelta = new Vector2(200f, 10f);
            var animate = go.AddComponent<AnimateImageWidth>();
            Set(animate, "image", image);
            Set(animate, "seconds", 1f);
            animate.targetWidthPercentage = 1f;
            go.SetActive(true);

            // Thirty frames make half a second at the harness's sixty frames per second, half of
            // the one-second animation.
            FrameLoop.Run(30);

            Assert.Equal(150f, image.rectTransform.rect.width, 1);
        }

        [Fact]
        public void MazeConfigurationKeepsItsDepthsAndCullAngle()
        {
            var configuration = new MazeConfiguration();

            // The assertions fix a segmentDepth of 5 and a cullAngle of 300.
            Assert.Equal(10, configuration.segmentDepth * 2);
            Assert.Equal(150f, configuration.cullAngle / 2f);
        }

        [Fact]
        public void RemovingALayerWhoseOutroEndsAtOncePopsAndDestroysIt()
        {
            // A fresh locator keeps flow services from earlier tests out of this stack.
            ServiceLocator.Instance = new ServiceLocator();
            var canvas = ScriptableObject.CreateInstance<FlowCanvas>();
            NewSlot(canvas, Slot.Type.IN);
            var stack = Stack(canvas);
            var layer = stack.Peek();

            stack.RemoveLayer(layer);
            // A single step is enough because the outro has no length.
            FrameLoop.Step();

            Assert.False(stack.HasInstances);
            // Unity's overloaded equality reports a destroyed object as null, which proves the
            // layer was destroyed and not just popped.
            Assert.True(layer == null);
        }
    }
}
