/*
 * Once its invoke time is reached, creates a default instance of the configured event type and
 * dispatches it on the cutscene's event channel, once per run.
 */
using System;
using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
    [Serializable]
    public class EventCutsceneElement : IDisposable, ICutsceneElement
    {
        [SerializeField] 
        private float   invokeTime;
        [TypeDropdown(typeof(IEvent))]
        [SerializeField] 
        private SerializedType eventType;
    
        public float EndTime
        {
            get { return invokeTime; }
        }

        private bool triggered;

        public void Start()
        {
            triggered = false;
        }

        public void Update(IEventDispatcher eventChannel, Transform cutsceneHolder, float time)
        {
            if(!triggered && time >= invokeTime)
            {
                // The serialized type is cast to a System.Type so it can be instantiated by
                // reflection.
                TriggerEvent(eventChannel, (Type)eventType);
                
                triggered = true;
            }
        }

        public void Dispose()
        {
            triggered = false;
        }

        private static void TriggerEvent(IEventDispatcher dispatcher, Type eventType)
        {
            // Activator.CreateInstance needs a public parameterless constructor on the event type,
            // so the dispatched event carries only default field values.
            var args = Activator.CreateInstance(eventType);
            dispatcher.Invoke(eventType, args);
        }
    }
}
