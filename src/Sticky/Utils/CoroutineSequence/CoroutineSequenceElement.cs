/*
 * Base for steps that can be chained or run in parallel. Run starts the subclass's RunImpl as a
 * coroutine and returns a handle that callers can yield on. When runOnEnable is set, the step also
 * starts itself each time it is enabled.
 */
using System.Collections;
using UnityEngine;

namespace Sticky.Utils.CoroutineSequence
{
    public abstract class CoroutineSequenceElement : MonoBehaviour
    {
        [SerializeField]
        private bool runOnEnable;

        protected virtual void OnEnable()
        {
            if (runOnEnable)
                Run();
        }

        /// <summary>
        /// Starts RunImpl by name, so a name-based StopCoroutine on this component can stop it.
        /// </summary>
        public YieldInstruction Run()
        {
            return StartCoroutine("RunImpl");
        }

        public abstract IEnumerator RunImpl();
    }
}
