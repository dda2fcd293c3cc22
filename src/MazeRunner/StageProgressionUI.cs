/*
 * Each frame, pushes the stage service's current progress into the progress bar. When a level
 * label is assigned, it also shows the stage number formatted with textFormat, e.g. "0" prints
 * stage 7 as 7. The service is fetched on enable, which Update relies on.
 */
namespace MazeRunner
{
	using UnityEngine;
	using Image = UnityEngine.UI.Image;
	using StickyUtils = Sticky.Utils;
	using Sticky.Utils;
	using Sticky.Utils.Services;
	using Sticky.Utils.Localization;

	public class StageProgressionUI : MonoBehaviour
	{
		[SerializeField]
		private LocalizedText levelLabel;

		[SerializeField]
		private UIElement progressBar;

		[SerializeField]
		private string textFormat = "0";

		private StageProgressionService stageProgressionService;

		private void OnEnable()
		{
			stageProgressionService = StickyUtils.Services.ServiceLocator.Instance.Get<StageProgressionService>();
		}

		protected void Update()
		{
			progressBar.Get<UIElementProgressSetting>().SetProgress(stageProgressionService.CurrentProgress);
			if(this.levelLabel != null)
			{
				levelLabel.UpdateText(new UnlocalizedStringItem(stageProgressionService.CurrentStage.StageNumber.ToString(textFormat)));
			}
		}
	}


}
