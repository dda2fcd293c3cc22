/*
 * On Awake, loads the prefab at the configured resource path, instantiates it as a child of this
 * object and calls Reset on its transform. A path that loads nothing is skipped without error.
 */
using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
    public class LoadPrefabOnAwake : MonoBehaviour
    {
        [WeakResource(typeof(GameObject))]
        [SerializeField] 
        private string prefab;

        protected void Awake()
        {
            var obj = Resources.Load<GameObject>(prefab);
            if (obj != null)
            {
                var panelObject = Instantiate(obj);
                if (panelObject != null)
                {
                    panelObject.transform.parent = transform;
                    panelObject.transform.Reset();
                }
            }
        }
    }
}
