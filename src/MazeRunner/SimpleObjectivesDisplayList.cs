/*
 * Displays a list of objective states. It destroys the container's children and builds one UI
 * element per state through the UI element builder service. Data arrives through SetData or
 * Render, and after every rebuild DataChangedEvent passes the same list to any listeners.
 */
using System.Collections.Generic;
using Objectives;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public class SimpleObjectivesDisplayList : MonoBehaviour, IUIElementSetting, IUIElementSetting<IList<ObjectiveState>>
    {
        public delegate void DataChangedCallback
        (
            SimpleObjectivesDisplayList display,
            IList<ObjectiveState> data
        );

        public event DataChangedCallback DataChangedEvent;

        public string Id
        {
            get { return uiElementId; }
        }

		[SerializeField] private string uiElementId;

		[UIElementID, SerializeField] private string objectiveElement;
		[SerializeField] private Transform objectiveContainer;

        public void SetData(IList<ObjectiveState> objectives)
        {
            Render(objectives);
        }

        public void Render(IList<ObjectiveState> objectives)
        {
            // Every call replaces the whole contents, so an empty list leaves the container empty.
            Clear();

            for(int i = 0; i < objectives.Count; ++i)
            {
                AddObjective(objectives[i]);
            }

            if(DataChangedEvent != null)
                DataChangedEvent(this, objectives);
        }

		protected void AddObjective (ObjectiveState objective)
		{
            UIElementBuilderService builder = ServiceLocator.Instance.Get<UIElementBuilderService>();
            UIElementPrefab objectiveInstance = builder.Build (objectiveElement, objectiveContainer);
            // The built element must provide an ObjectiveComponentSetting, since that setting is
            // used without a check; the parent setting is optional.
            var setting = objectiveInstance.Get<ObjectiveComponentSetting>();
            var parentSetting = objectiveInstance.Get<ObjectiveParentSetting>();
            setting.SetData(objective);
            if (parentSetting != null)
            {
                parentSetting.SetData(objective);
            }
        }

        public void Clear()
        {
			objectiveContainer.DestroyChildrenImmediate();
		}
	}
}
