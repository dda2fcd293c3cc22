/*
 * Configures obstacle detection with four rays, each starting half a unit along the player's local
 * up axis. Left and right rays of length 3 report DODGE. An upward ray of length 3 reports DODGE
 * and SLIDE. A downward ray of length 1 reports DODGE and CROSS. The service is then built with
 * these rays and the global events, player and coroutine services.
 */
using System.Collections.Generic;
using UnityEngine;

using Sticky.Utils.Services;
using Sticky.Utils;
using Sticky.Utils.Config;
using SLinq;
using Player;

namespace MazeRunner
{
    public class ObstacleDetectionServiceFactory : IServiceFactory <ObstacleDetectionService>
    {
        public ObstacleDetectionService Construct (IServiceLocator serviceLocator) {
            GlobalEvents events = serviceLocator.Get<GlobalEvents>();
            PlayerService player = serviceLocator.Get<PlayerService>();
            CoroutineService coroutineService = serviceLocator.Get<CoroutineService>();
            List<ObstacleDetectionService.DetectionInstance> instances = new List<ObstacleDetectionService.DetectionInstance> () {
                new ObstacleDetectionService.DetectionInstance(Vector3.left , Vector3.up * 0.5f, 3f, 
                    ObstacleDetectionService.DetectionType.DODGE),
                new ObstacleDetectionService.DetectionInstance(Vector3.right, Vector3.up * 0.5f, 3f, 
                    ObstacleDetectionService.DetectionType.DODGE),
                new ObstacleDetectionService.DetectionInstance(Vector3.up, Vector3.up * 0.5f, 3f, 
                    ObstacleDetectionService.DetectionType.DODGE, ObstacleDetectionService.DetectionType.SLIDE),
                new ObstacleDetectionService.DetectionInstance(Vector3.down, Vector3.up * 0.5f, 1f, 
                    ObstacleDetectionService.DetectionType.DODGE, ObstacleDetectionService.DetectionType.CROSS)
            };
            // The service inverts this mask before casting, so the layers it holds are the ones
            // the rays pass through.
            LayerMask mask = new LayerMask().Add("Player");

            ObstacleDetectionService obstService = new ObstacleDetectionService(events, player, coroutineService, instances, mask);
            return obstService;
        }
    }
}
