using Player;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner {
    /// <summary>
    /// Invokes a <see cref="RunnerDestroyedEvent"/> when this game object gets destroyed
    /// </summary>
    public class RunnerDestroyedInvoker : MonoBehaviour
    {
        protected void OnDestroy() 
        {
            RunnerDestroyedEvent evt = new RunnerDestroyedEvent(this.gameObject);
            ServiceLocator.Instance.Get<GlobalEvents>().Invoke(evt);
        }
    }
}
