/*
 * The main scene's root: builds the service locator before any component asks for a service, and builds the
 * services that do their work in their constructor and that nothing asks for, or that must listen from the start
 * (the timed events once the config sync has ended, as they read its schedule when built; the signed-in player's
 * service, which must hear a logout to forget the saved player).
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
            services.Get<AmazonTransactionTrackerService>();
            services.Get<GamePlayTutorialService>();
            services.Get<CharacterHealthInstantService>();
            services.Get<GameModeSelectorService>();
            services.Get<TutorialAnalyticsService>();
            services.Get<Store.TransactionFailedService>();
            services.Get<PELSARAUserService>();
            services.Get<ConfigDataManager>().ServerSyncCompletedEvent += synced => services.Get<TimedEventService>();
        }
    }
}
