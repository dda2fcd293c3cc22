/*
 * Shows one-time help popups keyed by tutorial state. The factory maps seven states to flow
 * canvases loaded by resource name. AttemptTriggerPopup pushes the mapped canvas only while its
 * state is still ready, marks the state started, and completes it when the pushed layer closes. It
 * returns false with no side effects when the state is not ready or has no canvas.
 * RegisterFlowLayerStack must run before any popup is triggered.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;

namespace GalvaVik
{
    public class StartTutorialPopupService : BasicRunnableService, ILayerStackInteractor
    {
        private TutorialStateService stateService;
        private FlowLayerStack flowLayerStack;
        private Dictionary<TutorialStateService.TutorialState, ResourceHandle<FlowCanvas>> states;

        public StartTutorialPopupService(TutorialStateService stateService, Dictionary<TutorialStateService.TutorialState, ResourceHandle<FlowCanvas>> states)
        {
            this.stateService = stateService;
            this.states = states;
        }

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

        public bool AttemptTriggerPopup(TutorialStateService.TutorialState state)
        {
            if (stateService.IsAvailable(state))
            {
                if (states.ContainsKey(state))
                {
                    states[state].Load();
                    // The canvas is read from the handle only after Load has been called on it.
                    var canvas = states[state].Value;
                    var layer = flowLayerStack.PushLayer(canvas);
                    // Closing the layer moves the state to DONE, which is saved, so IsAvailable is
                    // false for that popup from then on.
                    stateService.Start(state);
                    layer.FlowLayerClosed += (fl) =>
                    {
                        stateService.Complete(state);
                    };
                    return true;
                }
            }
            return false;
        }
    }

    public class StartTutorialPopupServiceFactory : IServiceFactory<StartTutorialPopupService>
    {
        public StartTutorialPopupService Construct(IServiceLocator serviceLocator)
        {
            var stateService = serviceLocator.Get<TutorialStateService>();

            var states = new Dictionary<TutorialStateService.TutorialState, ResourceHandle<FlowCanvas>>();
            // States with no entry here, such as Introduction and GameplayTutorial, always make
            // AttemptTriggerPopup return false.
            states.Add(TutorialStateService.TutorialState.PickupPartHelpPopup, ResourceHandle.Load<FlowCanvas>("PickupPartHelp"));
            states.Add(TutorialStateService.TutorialState.CheckpointHelpPopup, ResourceHandle.Load<FlowCanvas>("CheckpointHelp"));
            states.Add(TutorialStateService.TutorialState.MainMenuHelpPopup, ResourceHandle.Load<FlowCanvas>("MainMenuHelp"));
            states.Add(TutorialStateService.TutorialState.CraftScreenHelpPopup, ResourceHandle.Load<FlowCanvas>("CraftScreenHelp"));
            states.Add(TutorialStateService.TutorialState.WardrobeHelpPopup, ResourceHandle.Load<FlowCanvas>("WardrobeHelp"));
            states.Add(TutorialStateService.TutorialState.SquadScreenHelpPopup, ResourceHandle.Load<FlowCanvas>("SquadScreenHelp"));
            states.Add(TutorialStateService.TutorialState.GroupRunningHelpPopup, ResourceHandle.Load<FlowCanvas>("GroupRunningHelp"));

            return new StartTutorialPopupService(stateService, states);
        }
    }
}
