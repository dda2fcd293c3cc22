/*
 * Casts a fixed set of rays from the spawned player every frame. It raises an
 * ObstacleDetectionEvent on the global events when a ray hits an obstacle other than the last one
 * that ray reported. Each DetectionInstance holds a ray's local direction, offset, length and
 * reported types, plus its last hit, which is the only part that changes. The check loop starts as
 * a coroutine in the constructor and idles frame by frame while no player is spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using SLinq;
using Sticky.Utils.Services;
using Sticky.Utils;
using Player;

namespace MazeRunner
{
    public class ObstacleDetectionService : BasicRunnableService
    {
        public enum DetectionType
        {
            DODGE,
            CROSS,
            SLIDE
        }

        public class DetectionInstance
        {
            public readonly Vector3 direction;
            public readonly Vector3 positionOffset;
            public readonly List<DetectionType> types;

            public readonly float distance;
            /// <summary>
            /// Set only on a new hit and never cleared. The same obstacle hit twice by one ray is
            /// reported once, even if the ray missed in between.
            /// </summary>
            public DetectableObstacle lastHit;

            public DetectionInstance(Vector3 direction, Vector3 positionOffset, float distance, params DetectionType[] types)
            {
                this.direction = direction;
                this.positionOffset = positionOffset;
                this.distance = distance;
                this.types = new List<DetectionType>(types);
            }
        }

        private PlayerService player;
        private CoroutineService coroutineService;
        private LayerMask mask;
        private List<DetectionInstance> instances = new List<DetectionInstance>();
        private GlobalEvents globalEvents;

        public ObstacleDetectionService (GlobalEvents globalEvents, PlayerService player, CoroutineService coroutineService, List<DetectionInstance> instances, LayerMask mask)
        {
            this.player = player;
            this.coroutineService = coroutineService;
            this.instances = instances;
            this.mask = mask;
            this.globalEvents = globalEvents;

            this.coroutineService.StartCoroutine(CheckOverTime(), this);
        }    

        private IEnumerator CheckOverTime () {
            while (true) {
                // Make sure we have spawned a player character.
                while (player.IsSpawned) 
                {
                    Transform trans = player.PlayerGameObject.transform;

                    foreach (DetectionInstance di in instances) {
                        PerformDetection(di, trans);
                    }

                    yield return null;
                }
                yield return null;
            }
        }
        private void PerformDetection(DetectionInstance di, Transform trans)
        {
            Vector3 dir = trans.TransformDirection(di.direction);
            Vector3 offset = trans.TransformDirection(di.positionOffset);
            RaycastHit rch;

            // Direction and offset are rotated into world space by the player transform; an up
            // offset of 0.5 starts the ray half a unit along the player's local up. The mask is
            // bitwise inverted, so the ray hits every layer except those in the mask.
            if (Physics.Raycast(trans.position + offset, dir, out rch, di.distance, ~mask))
            {
                // Searches the hit collider's own object and its parents, so a collider on a child
                // of an obstacle still counts.
                DetectableObstacle obst = rch.collider.GetComponentsInParent<DetectableObstacle>().FirstOrDefault();
                if (obst != null && obst != di.lastHit)
                {
                    di.lastHit = obst;
                    globalEvents.Invoke(new ObstacleDetectionEvent(di.types, obst));
                }
            }
        }
    }
}
