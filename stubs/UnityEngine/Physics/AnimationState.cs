// Stand-in for Unity's AnimationState and TrackedReference: playback time, speed, weight and wrap of one clip.
using System;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class TrackedReference
    {
        internal Object owner;

        static bool IsNull(TrackedReference r) => ReferenceEquals(r, null) || r.owner == null;

        public static bool operator ==(TrackedReference x, TrackedReference y) => IsNull(x) ? IsNull(y) : ReferenceEquals(x, y);

        public static bool operator !=(TrackedReference x, TrackedReference y) => !(x == y);
    }

    public class AnimationState : TrackedReference
    {
        float fadeTarget, fadeSpeed;
        bool fading, stopWhenFaded;

        internal AnimationState(Animation animation, AnimationClip clip, string name)
        {
            owner = animation;
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;

        public float normalizedTime
        {
            get => length > 0f ? time / length : 1f;
            set => time = value * length;
        }

        public float normalizedSpeed
        {
            get => speed / length;
            set => speed = value * length;
        }

        /// <summary>
        /// The transform is ignored in this stub, unlike Unity, where it limits the state to
        /// animating that transform and, if recursive, its children.
        /// </summary>
        public void AddMixingTransform(Transform mix, bool recursive = true)
        {
        }

        internal void Stop()
        {
            enabled = false;
            fading = false;
            time = 0f;
        }

        internal void FadeTo(float target, float fadeLength, bool stop)
        {
            fadeTarget = target;
            stopWhenFaded = stop;
            fading = true;
            if (fadeLength > 0f)
            {
                fadeSpeed = Math.Abs(target - weight) / fadeLength;
            }
            else
            {
                weight = target;
            }
            Fade(0f);
        }

        void Fade(float dt)
        {
            weight = Mathf.MoveTowards(weight, fadeTarget, fadeSpeed * dt);
            if (weight == fadeTarget)
            {
                fading = false;
                if (stopWhenFaded)
                {
                    Stop();
                }
            }
        }

        internal void Advance(float dt)
        {
            float previous = time;
            time += speed * dt;
            bool loops = wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
            foreach (AnimationEvent e in clip.events.ToArray())
            {
                if (loops ? length > 0f && Math.Ceiling((time - e.time) / length) > Math.Ceiling((previous - e.time) / length) : previous <= e.time && e.time < time)
                {
                    ((Component)owner).gameObject.SendMessage(e.functionName, e.stringParameter, e.messageOptions);
                }
            }
            if (fading)
            {
                Fade(dt);
            }
            if ((wrapMode == WrapMode.Default || wrapMode == WrapMode.Once) && (time >= length || time < 0f))
            {
                Stop();
            }
        }
    }
}
