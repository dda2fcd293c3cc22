// Stand-in for Unity's AudioSource and AudioClip: they hold what would be played and play nothing; a clip is only a length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    // Playing lasts from Play until Stop or, unless looping, until the clip has run at the source's pitch.
    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.realtimeSinceStartup - startTime < clip.length / pitch); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
