/*
 * On Start, gives the stage's current objectives to the quest slots in list order. Slots left over
 * when there are fewer objectives than slots are hidden, and objectives beyond the slot count are
 * not shown.
 */
using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;

namespace Objectives
{
    public class QuestScreenController : MonoBehaviour
    {
        [SerializeField] private List<ObjectiveComponent> quests;

        private void Start()
        {
            var service = ServiceLocator.Instance.Get<StageObjectiveService>();
            var objectives = new List<Objective>(service.CurrentObjectives);

            for (int i = 0; i < Mathf.Min(quests.Count, objectives.Count); i++)
            {
                quests[i].SetObjective(objectives[i]);
            }

            // For example, 3 slots and 2 objectives fill slots 0 and 1 and hide slot 2.
            for (int i = Mathf.Min(quests.Count, objectives.Count); i < quests.Count; i++)
            {
                quests[i].gameObject.SetActive(false);
            }
        }
    }
}
