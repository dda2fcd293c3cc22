/*
 * Caches the UIElementPrefab on the same object at Start and logs its name in OnClick.
 */
using UnityEngine;

namespace MazeRunner
{
    public class KeypadKey : MonoBehaviour
    {
        private UIElementPrefab element;

        protected void Start()
        {
            element = GetComponent<UIElementPrefab>();
        }

        private void OnClick()
        {
            Debug.Log("pressed keypad key: " + element.name);
        }
    }
}
