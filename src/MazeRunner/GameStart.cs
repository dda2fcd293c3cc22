/*
 * The main scene's root: builds the service locator before any component asks for a service, and builds the
 * services that do their work in their constructor and that nothing asks for (the default runners, the saved
 * options), or that must listen from the start (the signed-in player's service, which must hear a logout to
 * forget the saved player); those that read the config (the game and what hangs on it, the
 * timed events) once the config sync has ended, so that they read the synced copy.
 */
using GalvaVik;
using Sticky.Utils.Analytics;
using Sticky.Utils.Config;
using Sticky.Utils.Dailies;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
    public class GameStart : MonoBehaviour
    {
        protected void Awake()
        {
            var services = ServiceLocator.Instance = new ServiceLocator();
            services.Get<ReinitializeStoreOnErrorService>();
            services.Get<AmazonFlowStateTrackerService>();
            services.Get<Store.TransactionFailedService>();
            services.Get<PELSARAUserService>();
            services.Get<AssignDefaultWalletContentService>();
            services.Get<Options.OptionManager>().Get<Options.AudioMode>();
            services.Get<ConfigDataManager>().ServerSyncCompletedEvent += synced =>
            {
                services.Get<AmazonTransactionTrackerService>();
                services.Get<GamePlayTutorialService>();
                services.Get<CharacterHealthInstantService>();
                services.Get<GameModeSelectorService>();
                services.Get<TutorialAnalyticsService>();
                services.Get<TimedEventService>();
            };
        }
    }
}
