/*
 * Turns a button click into a flow event. In Awake the Button supplied by the subclass gets a
 * listener that calls OnEvent. OnEvent creates an instance of the serialized event type by its
 * name and sends it over the IEventDispatcher passed to RegisterCommunicationChannel.
 * ButtonEventSender supplies the Button from a serialized field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Flow
{
    public abstract class ButtonEventSenderBase : MonoBehaviour, ICommunicant
    {
        [TypeDropdown(typeof(FlowEvent))] [SerializeField] protected SerializedType eventOnClick;

        IEventDispatcher communicationChannel;

        /// <summary>
        /// This is read in Awake and in the warning, so a subclass must return a button by the time
        /// Awake runs.
        /// </summary>
        protected abstract Button Button
        {
            get;
        }

        void Awake()
        {
            this.Button.onClick.AddListener(() =>
            {
                this.OnEvent();
            });
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        protected virtual void OnEvent()
        {
            this.InvokeEvent(this.eventOnClick);
        }

        protected void InvokeEvent(SerializedType evt)
        {
            if (this.communicationChannel == null)
            {
                Debug.LogWarning("Warning: No Communication Channel for button: " + this.Button.name);
                return;
            }

            // The event object is built from the string form of evt, so that string must name a
            // type that Reflect.Instantiate can create.
            this.communicationChannel.Invoke(evt, Reflect.Instantiate(evt.ToString()));
        }
    }

    public class ButtonEventSender : ButtonEventSenderBase
    {
        [SerializeField] private Button button;

        protected override Button Button
        {
            get
            {
                return this.button;
            }
        }
    }
}
