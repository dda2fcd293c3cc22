using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This copies child objects to match the number of stages in the game.
/// 
/// This is done because the spacing between the stage markers is dynamic,
/// but the Layout Group family of scripts can't deal with that
/// </summary>

namespace MazeRunner
{
	using Sticky.Utils.Services;

	public class CopyChildrenToStageCount : MonoBehaviour
	{
		//the first and last image should never move, so we won't calculate anything for them
		private int totalStageCount { get { return ServiceLocator.Instance.Get<ChapterService>().CurrentChapter.stages.Count; } }

		private void OnEnable()
		{
			RemoveExcessiveChildren();
			CreateChildren();
		}

		private void RemoveExcessiveChildren()
		{
			if (transform.childCount > 1)
			{
				for (int i = transform.childCount - 1, j = 0; j < i; j++)
					Destroy(transform.GetChild(j).gameObject);
			}
		}

		private void CreateChildren()
		{
			Transform stI = transform.GetChild(0);
			for (int i = 0; i < totalStageCount - 2; i++)
			{
				Transform spawn = Instantiate(stI);
				spawn.SetParent(transform);
				RectTransform rt = spawn.GetComponent<RectTransform>();
				rt.offsetMax = new Vector2(rt.offsetMax.x, 0);
				rt.offsetMin = new Vector2(rt.offsetMin.x, 0);
			}
		}
	}
}
