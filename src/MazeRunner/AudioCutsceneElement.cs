/*
 * Plays one audio asset once, the first time the cutscene clock reaches its trigger time. Start
 * and Dispose both clear the one-shot flag, so the same serialized instance can fire again when
 * the cutscene runs again.
 */
using System;
using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
    [Serializable]
    public class AudioCutsceneElement : IDisposable, ICutsceneElement
    {
        [SerializeField] 
        private float triggerTime;
        [Sticky.Utils.ValidateNotNull]
        [SerializeField] 
        private AudioAsset audioAsset;
        /// <summary>
        /// When true, the sound is played at the cutscene holder's position; otherwise the Blast
        /// overload without a position is used.
        /// </summary>
        [SerializeField] 
        private bool play3D = true;
    
        /// <summary>
        /// The element is instantaneous, so it counts as finished at its trigger time.
        /// </summary>
        public float EndTime
        {
            get { return triggerTime; }
        }

        private bool trigered;
        
        public void Start()
        {
            trigered = false;
        }

        public void Update(IEventDispatcher eventChannel, Transform cutsceneHolder, float time)
        {
            if(!trigered && time >= triggerTime)
            {
                if (play3D)
                {
                    AudioPlayer.Blast(audioAsset, cutsceneHolder.position);
                }
                else
                {
                    AudioPlayer.Blast(audioAsset);
                }
                
                trigered = true;
            }
        }

        public void Dispose()
        {
            trigered = false;
        }
    }
}
