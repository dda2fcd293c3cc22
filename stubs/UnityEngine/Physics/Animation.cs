// Stand-in for Unity's legacy Animation: a state machine over named AnimationStates; moves no bones.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public class Animation : Behaviour, IEnumerable
    {
        // Not readonly: the clips are serialized with their states, so that Instantiate copies them to the clone.
        List<AnimationState> states = new List<AnimationState>();
        readonly List<(AnimationState state, float fade)> queued = new List<(AnimationState, float)>();
        AnimationClip defaultClip;

        public bool playAutomatically { get; set; } = true;

        public AnimationClip clip
        {
            get => defaultClip;
            set
            {
                defaultClip = value;
                if (value != null && this[value.name] == null)
                {
                    AddClip(value, value.name);
                }
            }
        }

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public bool isPlaying => states.Exists(s => s.enabled);

        public IEnumerator GetEnumerator() => states.GetEnumerator();

        public int GetClipCount() => states.Count;

        public AnimationClip GetClip(string name) => this[name]?.clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(this, clip, newName));
        }

        public bool IsPlaying(string name) => this[name]?.enabled == true;

        public bool Play() => clip != null && Play(clip.name);

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState s = this[animation];
            if (s == null)
            {
                return false;
            }
            StopOthers(s, mode, 0f);
            s.enabled = true;
            s.FadeTo(1f, 0f, false);
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState s = this[animation];
            if (s == null)
            {
                return;
            }
            StopOthers(s, mode, fadeLength);
            if (!s.enabled)
            {
                s.enabled = true;
                s.weight = 0f;
            }
            s.FadeTo(1f, fadeLength, false);
        }

        /// <summary>
        /// This stub queues and returns the named state itself, while Unity queues and returns a
        /// newly created copy of it, so here changes to the returned state also change the ordinary
        /// one.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            AnimationState s = this[animation];
            if (s != null)
            {
                queued.Add((s, fadeLength));
            }
            return s;
        }

        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            AnimationState s = this[animation];
            if (s != null)
            {
                s.enabled = true;
                s.FadeTo(targetWeight, fadeLength, false);
            }
        }

        public void Stop()
        {
            queued.Clear();
            foreach (AnimationState s in states)
            {
                s.Stop();
            }
        }

        public void Stop(string name) => this[name]?.Stop();

        public void Rewind()
        {
            foreach (AnimationState s in states)
            {
                s.time = 0f;
            }
        }

        public void Rewind(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                s.time = 0f;
            }
        }

        /// <summary>
        /// Sample does nothing in this stub, whereas Unity applies the enabled states at their
        /// current times to the object at once.
        /// </summary>
        public void Sample()
        {
        }

        public void SyncLayer(int layer)
        {
            float sum = 0f, total = 0f;
            foreach (AnimationState s in states)
            {
                if (s.enabled && s.layer == layer)
                {
                    sum += s.normalizedTime * s.weight;
                    total += s.weight;
                }
            }
            foreach (AnimationState s in states)
            {
                if (s.enabled && s.layer == layer && total > 0f)
                {
                    s.normalizedTime = sum / total;
                }
            }
        }

        void StopOthers(AnimationState keep, PlayMode mode, float fadeLength)
        {
            foreach (AnimationState s in states)
            {
                if (s != keep && s.enabled && (mode == PlayMode.StopAll || s.layer == keep.layer))
                {
                    s.FadeTo(0f, fadeLength, true);
                }
            }
        }

        void Start()
        {
            if (playAutomatically)
            {
                Play();
            }
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (AnimationState s in states.ToArray())
            {
                if (s.enabled)
                {
                    s.Advance(dt);
                }
            }
            for (int i = 0; i < queued.Count; i++)
            {
                var q = queued[i];
                if (!states.Exists(s => s.enabled && s.layer == q.state.layer))
                {
                    queued.RemoveAt(i--);
                    CrossFade(q.state.name, q.fade);
                }
            }
        }
    }
}
