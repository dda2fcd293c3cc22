/*
 * Tracks tutorial progress for each TutorialState, both in memory and in a saved data packet. Each
 * state goes from READY to STARTED to DONE. Start accepts only READY and Complete only STARTED; on
 * any other state they log an error and change nothing, otherwise they write to the container and
 * save through LocalDataManager. The constructor reads the saved string of every enum value and
 * defaults to READY, so the lookup holds an entry for every tutorial. CheckpointReached is an
 * empty flow event type.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.Logging;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using UnityEngine;


namespace GalvaVik
{
    public class CheckpointReached : Sticky.Utils.Flow.FlowEvent
    {

    }

    public class TutorialStateService : BasicRunnableService
    {
        public enum State
        {
            READY,
            STARTED,
            DONE
        }

        public enum TutorialState
        {
            /// <summary>
            /// The values are explicit and skip 3; the lookup and the saved keys use the names
            /// through ToString, not these numbers.
            /// </summary>
            Introduction = 1,
            GameplayTutorial = 2,
            PickupPartHelpPopup = 4,
            CheckpointHelpPopup = 5,
            MainMenuHelpPopup = 6,
            SquadScreenHelpPopup = 7,
            CraftScreenHelpPopup = 8,
            WardrobeHelpPopup = 9,
            GroupRunningHelpPopup = 10,
        };

        private IDataContainer data;
        private Dictionary<TutorialState, State> stateLookup = new Dictionary<TutorialState, State>();

        public TutorialStateService(IDataContainer data)
        {
            this.data = data;
            foreach (TutorialState tutorialState in Enum.GetValues(typeof(TutorialState)))
            {
                // Saved values are State names; Enum.Parse throws on a string that names no State,
                // which would stop construction.
                var saveState = data.GetString(tutorialState.ToString(), State.READY.ToString());
                var state = (State)Enum.Parse(typeof(State), saveState);
                stateLookup.Add(tutorialState, state);
            }
        }

        public void ResetProgress()
        {
            // Clears the container, then sets every tutorial back to READY in memory; no Save is
            // requested here.
            data.Clear();
            foreach (TutorialState tutorialState in Enum.GetValues(typeof(TutorialState)))
            {
                stateLookup[tutorialState] = State.READY;
            }
        }

        public bool IsAvailable(TutorialState state)
        {
            return stateLookup[state] == State.READY;
        }

        public bool IsComplete(TutorialState state)
        {
            return stateLookup[state] == State.DONE;
        }

        public void ResetState(TutorialState state)
        {
            // Changes only the in-memory state; nothing is written to the data container.
            stateLookup[state] = State.READY;
        }
        
        public void Complete(TutorialState state)
        {
            if (stateLookup[state] != State.STARTED)
            {
                Debug.LogError("State " + state + " cannot complete! It is currently: " + stateLookup[state] + " (expected: " + State.STARTED + ")");
                return;
            }
            stateLookup[state] = State.DONE;
            data.Set(state.ToString(), State.DONE.ToString());
            // LocalDataManager is fetched from the global ServiceLocator.Instance rather than
            // passed into the constructor.
            ServiceLocator.Instance.Get<LocalDataManager>().Save();
        }

        public bool IsActive(TutorialState state)
        {
            return stateLookup[state] == State.STARTED;
        }

        public void Start(TutorialState state)
        {
            if (stateLookup[state] != State.READY)
            {
                Debug.LogError("State " + state + " cannot start! It is currently: " + stateLookup[state] + " (expected: " + State.READY + ")");
                return;
            }
            stateLookup[state] = State.STARTED;
            data.Set(state.ToString(), State.DONE.ToString());
            ServiceLocator.Instance.Get<LocalDataManager>().Save();
        }
    }

    public class TutorialStateServiceFactory : IServiceFactory<TutorialStateService>
    {
        public TutorialStateService Construct(IServiceLocator serviceLocator)
        {
            var localData = serviceLocator.Get<Sticky.Utils.Data.LocalDataManager>();
            var data = localData.GetDataPacket("tutorial", true);
            return new TutorialStateService(data);
        }
    }
}
