/*
 * Holds inspector references for an outfit selection screen: tile prefab, button area, upgrade
 * text, info element and title.
 */
using Sticky.UI;
using Sticky.Utils;
using Sticky.Utils.LPSystem;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	public class OutfitSelect : MonoBehaviour
	{
		[SerializeField]
		GameObject tileButtonPrefab;
		[SerializeField]
		Transform outfitButtonArea;
		[SerializeField]
		SerializedString upgradeButtonText;
		[SerializeField]
		UIElement outfitInfo;
		[SerializeField]
		LocalizedText selectTitle;
	}
}
