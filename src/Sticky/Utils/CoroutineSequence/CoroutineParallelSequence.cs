using System.Collections;
using UnityEngine;

namespace Sticky.Utils.CoroutineSequence
{
    /// <summary>
    /// A list of coroutines that can run in parallel. Add components to the gameobject that inherit from
    /// ```CoroutineSequenceElement```.
    /// </summary>
    public class CoroutineParallelSequence : CoroutineSequenceElement
    {
        /// <summary>
        /// Maximum time in seconds to wait for all the sequences to finish. If &lt;= 0 this parameter does
        /// nothing.
        /// </summary>
        [SerializeField]
        private float maxWaitTime = 0f;

        /// <summary>
        /// The sequence of CoroutineSequenceElements, it awaits until each sequence is done running.
        /// </summary>
        [SerializeField]
        private CoroutineSequenceElement[] sequence;

        private int runningSequences;

        /// <summary>
        /// Runs all the ```sequence``` elements in parallel and waits until all are finished, or until
        /// ```maxWaitTime``` is ```> 0f``` and expires.
        /// </summary>
        public override IEnumerator RunImpl()
        {
            runningSequences = 0;
            for (int i = 0; i < sequence.Length; i++)
            {
                runningSequences++;
                StartCoroutine(WaitForFinish(sequence[i]));
            }

            var endTime = Time.realtimeSinceStartup + maxWaitTime;
            while (runningSequences > 0 && !(maxWaitTime > 0 && Time.realtimeSinceStartup > endTime))
            {
                yield return null;
            }
        }

        private IEnumerator WaitForFinish(CoroutineSequenceElement element)
        {
            yield return element.Run();
            runningSequences--;
        }
    }
}
