/*
 * Holds the current world-bend state and mirrors it into global shader values. ApplyWorldBending
 * samples the given animation at a time and writes offset, distance and full strength; a null
 * animation resets instead. WorldBendingServiceFactory builds it without dependencies.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
    public class WorldBendingService : IService
    {
        private IWorldBendingAnimation currentAnimation;
        private float currentAnimationTime;

        private Vector2 _offset;
        public Vector2 Offset
        {
            get { return _offset; }
            // Writes the shader global before the backing field, so every assignment reaches any
            // shader reading _QOffset.
            private set
            {
                Shader.SetGlobalVector("_QOffset", value);
                _offset = value;
            }
        }

        private float _distance;
        public float Distance
        {
            get { return _distance; }
            private set
            {
                Shader.SetGlobalFloat("_Dist", value);
                _distance = value;
            }
        }

        /// <summary>
        /// Strength is reset to 1 on every ApplyWorldBending and ResetWorldBending call, so a
        /// custom strength must be set again after them.
        /// </summary>
        public void SetMasterStrength(float value = 1f)
        {
            _effectStrength = value;
            Shader.SetGlobalFloat("_MasterStrength", value);
        }

        private float _effectStrength;
        public float MasterStrength { get { return _effectStrength; }}

        public IWorldBendingAnimation CurrentAnimation { get { return currentAnimation; } }
        public float CurrentAnimationTime { get { return currentAnimationTime; } }

        public void ApplyWorldBending(IWorldBendingAnimation animation, float time)
        {
            currentAnimation = animation;
            currentAnimationTime = time;

            if(currentAnimation == null)
            {
                ResetWorldBending();
                return;
            }
            
            Offset = animation.GetOffset(time);
            Distance = animation.GetDistance(time);

            SetMasterStrength();
        }

        public void ResetWorldBending()
        {
            // Neutral state: zero offset, distance 100 and strength 1.
            Offset = Vector2.zero;
            Distance = 100f;
            SetMasterStrength();
        }
    }

    public class WorldBendingServiceFactory : IServiceFactory<WorldBendingService>
    {
        public WorldBendingService Construct(IServiceLocator serviceLocator)
        {
            return new WorldBendingService();
        }
    }
}
