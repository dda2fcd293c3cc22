/*
 * Holds the coroutine service and config data manager it is built with. It exposes a Status that
 * starts as NONE and an IsRunning flag that starts false.
 */
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils.Data;
using Sticky.Utils.Config;

namespace MazeRunner
{
    public class InitializationService : Sticky.Utils.Services.IService
    {
        public InitializationResult Status { get; private set; }
        public bool IsRunning { get; private set; }

        private CoroutineService coroutineService;
        private ConfigDataManager configDataManager;

        public InitializationService(CoroutineService coroutineService, ConfigDataManager configDataManager)
        {
            this.coroutineService = coroutineService;
            this.configDataManager = configDataManager;

            Status = InitializationResult.NONE;
        }
    }
}
