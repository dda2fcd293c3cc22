/*
 * At Start, assigns the stage's current objectives in order to the serialized rows and hides every
 * row left without an objective.
 */
using UnityEngine;
using MazeRunner;
using Sticky.Utils.Services;
using System.Linq;
using System.Collections.Generic;

namespace Objectives
{
    public class ObjectiveController : MonoBehaviour
    {
        [SerializeField]
        private List<ObjectiveComponent> quests;

        void Start()
        {
            var gameMgr = ServiceLocator.Instance.Get<StageObjectiveService>();
            List<Objective> objectives = new List<Objective>(gameMgr.CurrentObjectives);


            // Only as many rows as both lists share are filled: with 5 rows and 3 objectives, rows
            // 0-2 are filled and rows 3-4 hidden; objectives beyond the row count are not shown.
            for (int i = 0; i < Mathf.Min(quests.Count, objectives.Count); i++)
            {
                quests[i].SetObjective(objectives[i]);
            }

            for (int i = Mathf.Min(quests.Count, objectives.Count); i < quests.Count; i++)
            {
                quests[i].gameObject.SetActive(false);
            }
        }


    }
}
