using UnityEngine;

namespace MazeRunner
{
    /// <summary>
    /// Stores information about a Runners death
    /// </summary>
    public class RunnerDeathInformation : MonoBehaviour
    {
        public DamageReason CauseOfDeath { get; private set; }
        public void SetCauseOfDeath(DamageReason deathReason)
        {
            this.CauseOfDeath = deathReason;
        }
    }
}
