using System.Collections;
using UnityEngine;

namespace Sticky.Utils.CoroutineSequence
{
    /// <summary>
    /// A list of ```CoroutineSequenceElements``` that are run one after the other
    /// </summary>
    public class CoroutineSequence : CoroutineSequenceElement
    {
        /// <summary>
        /// The sequence of CoroutineSequenceElements
        /// </summary>
        [SerializeField]
        private CoroutineSequenceElement[] sequence;

        /// <summary>
        /// Runs the parameter ```sequence``` by firing the Run on each element and awaiting for its termination,
        /// until all elements are finished.
        /// </summary>
        public override IEnumerator RunImpl()
        {
            for (int i = 0; i < sequence.Length; i++)
            {
                yield return sequence[i].Run();
            }
        }
    }
}
