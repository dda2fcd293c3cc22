/*
 * Writes the current stage number from StageService into the sibling LocalizedText's
 * replacementKey variable. Awake is the only place this happens, so later stage changes are not
 * shown.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;

namespace MazeRunner
{
	[RequireComponent(typeof(LocalizedText))]
	public class CurrentStageText : MonoBehaviour
	{
		private LocalizedText textField;
		[SerializeField] private string replacementKey = "value";

		private int stage
		{
			get
			{
				StageService stageService = ServiceLocator.Instance.Get<StageService>();
				return stageService.CurrentStage.StageNumber;
			}
		}
		
		protected void Awake()
		{
			textField = GetComponent<LocalizedText>();
			textField.SetVariable(replacementKey, new UnlocalizedStringItem(stage.ToString(), Sticky.Utils.StringItem.Effect.NoEffect));
		}
	}
}
