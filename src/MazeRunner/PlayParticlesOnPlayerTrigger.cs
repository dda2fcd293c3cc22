/*
 * Plays every listed particle system when a runner enters the trigger. Resetting the obstacle
 * stops and empties them.
 */
using System.Collections.Generic;
using MazeEngine;
using UnityEngine;

namespace MazeRunner
{
    public class PlayParticlesOnPlayerTrigger : PlayerTrigger, IObstacleResettable
    {
        [SerializeField]
        private List<ParticleSystem> particleSystems = new List<ParticleSystem>();

        public void Reset()
        {
            foreach (var particleSystem in particleSystems)
            {
                // Stop, then Clear, so particles already emitted vanish at once instead of living
                // out their lifetime.
                particleSystem.Stop();
                particleSystem.Clear();
            }
        }

        protected override void OnRunnerEnter(Collider runner)
        {
            foreach (var particleSystem in particleSystems)
            {
                particleSystem.Play();
            }
        }
    }
}
