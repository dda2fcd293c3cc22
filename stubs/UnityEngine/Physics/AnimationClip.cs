// Stand-in for Unity's AnimationClip and AnimationEvent: a clip is a length, a wrap mode and a list of events; it holds no curves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public float length { get; set; }
        public WrapMode wrapMode { get; set; }

        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float time { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }
}
