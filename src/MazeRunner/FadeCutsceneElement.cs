/*
 * Starts a camera fade of the chosen type toward targetColor over its duration once the start time
 * is reached. Dispose sets the fade back to zero at once.
 */
using System;
using UnityEngine;

namespace MazeRunner
{
    [Serializable]
    public class FadeCutsceneElement : IDisposable, ICutsceneElement
    {
        [SerializeField] 
        private float   startTime;
        [SerializeField] 
        private float   duration;
        
        [SerializeField] 
        private CameraFader.Type type;
        [SerializeField] 
        private Color   targetColor;
    
        public float EndTime
        {
            // Ends when the fade finishes; for example, start 1 and duration 0.5 give an EndTime
            // of 1.5.
            get { return startTime + duration; }
        }

        private bool faded;
        
        public void Start()
        {
            faded = false;
        }

        public void Update(Sticky.Utils.IEventDispatcher eventChannel, Transform cutsceneHolder, float time)
        {
            if(!faded && time >= startTime)
            {
                // The element passes itself to each Fade call, and the call in Dispose uses the
                // same reference.
                CameraFader.Fade(type, targetColor, duration, this);
                faded = true;
            }
        }

        public void Dispose()
        {
            faded = false;
            CameraFader.Fade(type, 0f, 0f, this);
        }
    }
}
