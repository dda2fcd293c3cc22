/*
 * On start, begins asynchronously loading the scene whose build index follows the current one.
 */
using UnityEngine;

namespace GalvaVik
{
    public class LoadNextSceneAsync : MonoBehaviour
    {
        private void Start()
        {
            Application.LoadLevelAsync(Application.loadedLevel + 1);
        }
    }
}
