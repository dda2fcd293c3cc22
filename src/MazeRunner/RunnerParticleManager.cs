/*
 * Spawns footstep particle emitters on each of the runner's feet once the player has spawned, and
 * forwards foot-down events to them. Start subscribes to RunnerDiedEvent and starts a coroutine
 * that polls PlayerService every frame until IsSpawned. It then finds the FootStepRayCastSystem
 * among the children, creates one holder object with a ParticleLegManager per foot, and hooks
 * FootDownEvent. On death, every holder is unparented and destroyed MAX_PARTICLE_DURATION seconds
 * later.
 */
using System;
using Player;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
    public class RunnerParticleManager : MonoBehaviour
    {
        [Serializable]
        public class FootstepParticleConfig
        {
            [SerializeField] private SurfaceTag tag;
            [SerializeField] private GameObject asset;

            public string Tag
            {
                get { return tag.ToString(); }
            }

            public GameObject Asset
            {
                get { return asset; }
            }
        }

        private const float MAX_PARTICLE_DURATION = 5.0f;

        [SerializeField] private FootstepParticleConfig[] footstepConfigs;

        private FootStepRayCastSystem footStepSystem;
        private GlobalEvents globalEvents;
        
        /// <summary>
        /// One manager per foot; Dictionary.Add throws if the same foot appears twice in Feet.
        /// </summary>
        private Dictionary<FootStepRayCastSystem.FootInfo, ParticleLegManager> legManagers =
            new Dictionary<FootStepRayCastSystem.FootInfo, ParticleLegManager>();

        /// <summary>
        /// Holders are kept here so the death handler can detach and destroy them.
        /// </summary>
        private List<GameObject> holderList = new List<GameObject>();

        protected void Start()
        {
            globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
            globalEvents.Subscribe<RunnerDiedEvent>(OnRunnerDiedEvent);
            StartCoroutine(WaitForPlayerGraphics());
        }

        protected void OnDestroy()
        {
            // globalEvents is null if Start never ran, and then there is nothing to unsubscribe.
            if (globalEvents != null)
            {
                globalEvents.Unsubscribe<RunnerDiedEvent>(OnRunnerDiedEvent);
            }
        }

        private IEnumerator WaitForPlayerGraphics()
        {
            var playerService = ServiceLocator.Instance.Get<PlayerService>();
            while (!playerService.IsSpawned)
            {
                yield return null;
            }

            footStepSystem = gameObject.GetComponentInChildren<FootStepRayCastSystem>();
            SpawnParticleSystemsAtFeet();
            // Hooked only after every foot has a manager, so the lookup in HandleFootDownEvent
            // finds each foot.
            footStepSystem.FootDownEvent += HandleFootDownEvent;
        }

        private void SpawnParticleSystemsAtFeet()
        {
            foreach (var foot in footStepSystem.Feet)
            {
                legManagers.Add(foot, CreateFootParticle(foot));
            }
        }

        private void OnRunnerDiedEvent(RunnerDiedEvent e)
        {
            foreach (var o in holderList)
            {
                if (o != null)
                {
                    // Unparented so the particles stay in the world instead of following the body.
                    o.transform.parent = null;
                    Destroy(o, MAX_PARTICLE_DURATION);
                }
            }

            holderList.Clear();
        }

        private void HandleFootDownEvent(FootStepRayCastSystem.FootInfo foot, string tag)
        {
            // The dictionary indexer throws if a foot event arrives for a foot that got no
            // manager.
            legManagers[foot].Emit(tag);
        }

        private ParticleLegManager CreateFootParticle(FootStepRayCastSystem.FootInfo foot)
        {
            GameObject holderObject = new GameObject("holder");
            // Parented to the parent of the foot bone rather than the bone itself.
            holderObject.transform.parent = foot.bone.parent;
            holderObject.transform.Reset();
            holderList.Add(holderObject);
            ParticleLegManager manager = holderObject.AddComponent<ParticleLegManager>();
            manager.Init(footstepConfigs);
            return manager;
        }
    }
}
