/*
 * Counts game starts persistently in PlayerPrefs by subscribing to GameService.GameStarted at
 * construction; the factory supplies that GameService from the locator.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

using MazeRunner;

namespace GalvaVik
{
    public class RunCountService : BasicRunnableService
    {
        private const string RUN_COUNT_ID = "__^rc^__";
        

        public RunCountService(GameService game) {
            game.GameStarted += () => this.Count = this.Count + 1;
        }

        public int Count {
            // An absent key reads as 0, so the first start stores 1.
            get { return PlayerPrefs.GetInt(RUN_COUNT_ID); }
            private set {
                // Saving right away writes the count out without waiting for the application to
                // quit.
                PlayerPrefs.SetInt(RUN_COUNT_ID, value);
                PlayerPrefs.Save();
            }
        }

    }

    public class RunCountServiceFactory : IServiceFactory<RunCountService> {
        public RunCountService Construct (IServiceLocator serviceLocator) {
            return new RunCountService(serviceLocator.Get<GameService>());
        }
    }

}
