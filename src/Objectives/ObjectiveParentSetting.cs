using MazeRunner;
using UnityEngine;

namespace Objectives
{
    /// <summary>
    /// <para>This component is put on the parent objectiveComponent UIElement gameObject</para>
    /// <para>It keeps track of whether the objective is shown as from daily or regular objective pool </para>
    /// </summary>
    public class ObjectiveParentSetting : MonoBehaviour, IUIElementSetting, IUIElementSetting<ObjectiveState>
    {
        [SerializeField]
        private GameObject dailyOverlayElement;

        public void SetData(ObjectiveState objective)
        {
            dailyOverlayElement.SetActive(objective.CustomData.GetBool("isDaily", false));
        }

        public string Id { get { return "objectiveparentsetting"; } }
    }
}
