/*
 * Hides its own GameObject while the referenced TypeWriter is writing and shows it again when it
 * finishes. The handlers are added in Awake and removed in OnDestroy if the writer still exists.
 */
using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
    public class HideWhileTypeWriting : MonoBehaviour
    {
        [SerializeField] private TypeWriter typeWriter;

        protected void Awake()
        {
            typeWriter.OnBegin += OnBegin;
            typeWriter.OnFinish += OnFinish;
        }

        protected void OnDestroy()
        {
            if (typeWriter != null)
            {
                typeWriter.OnBegin -= OnBegin;
                typeWriter.OnFinish -= OnFinish;
            }
        }

        private void OnBegin()
        {
            gameObject.SetActive(false);
        }

        private void OnFinish()
        {
            gameObject.SetActive(true);
        }
    }
}
