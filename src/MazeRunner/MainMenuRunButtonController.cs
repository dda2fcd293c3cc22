/*
 * Turns clicks on a serialized button into a flow event sent through whichever dispatcher was
 * registered, and resets the button's localized label to the run text every frame. Awake wires the
 * click and finds the label, RegisterCommunicationChannel supplies the dispatcher, and a click
 * before registration only logs a warning.
 */
using Sticky.Utils;
using Sticky.Utils.Flow;
using UnityEngine;
using UnityEngine.SceneManagement;
using Store;
using UI;
using Sticky.Utils.Services;
using Leg;
using MazeRunner.PartyMechanics;

namespace MazeRunner
{
    public class MainMenuRunButtonController : MonoBehaviour, ICommunicant
    {
        private LocalizedText buttonText;
        private IEventDispatcher communicationChannel;

        [SerializeField]
        private UnityEngine.UI.Button button;

        [TypeDropdown(typeof(FlowEvent))]
        [SerializeField]
        protected SerializedType eventOnClick;

        [SerializeField]
        private SerializedString runButtonText;

        [SerializeField]
        private SerializedString healingButtonText;

        [SerializeField]
        private FlowCanvas healPartyPopup;

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        protected void Awake()
        {
            // The lambda calls the virtual OnEvent, so a subclass override is the handler that
            // runs on click.
            button.onClick.AddListener(() => OnEvent());

            buttonText = button.GetComponentInChildren<LocalizedText>();
        }

        void Update()
        {
            StringItem replacement = this.runButtonText;

            buttonText.UpdateText(replacement);
        }

        protected virtual void OnEvent()
        {
            InvokeEvent(eventOnClick);
        }

        protected void InvokeEvent(SerializedType evt)
        {
            if (communicationChannel == null)
            {
                Debug.LogWarning("Warning: No Communication Channel for button: " + button.name);
                return;
            }

            // The event object is created by reflection from the type's string form, and the type
            // itself is passed alongside it.
            communicationChannel.Invoke(evt, Reflect.Instantiate(evt.ToString()));
        }
    }
}
