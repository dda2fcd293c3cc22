/*
 * Fills a button area with one tile per character on sale, and fades the screen in each time it is
 * enabled. Configure clears the area and asks the catalog for every transaction tagged as a
 * character. SetupGraphics then builds a tile for each one, giving it either the wallet's owned
 * instance or the purchase transaction. OnEnable fetches the catalog, wallet and builder services
 * that Configure uses, so Configure has to run after the component has been enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Store;
using UnityEngine;

namespace MazeRunner
{
	/// <summary>
	/// Lets the player buy and switch characters.
	/// </summary>
	public class CharacterSelect : MonoBehaviour
	{
		#region Serialized Data

		[SerializeField] private RectTransform characterButtonArea = null;
		[SerializeField] private Camera uiCamera = null;
		[SerializeField] private CharacterSlot[] characterSlots = null;
		[SerializeField] private FlowCanvas boughtCharacterLayer = null;
		[SerializeField] private FlowCanvas buyConfirmationLayer = null;
		[UIElementIDAttribute, SerializeField] private string tileButtonPrefab;

		[SerializeField] private CanvasGroup fadeCanvasGroup = null;
		[SerializeField] private float fadeDuration;

		#endregion

		private Wallet wallet = null;
		private Catalog catalog = null;
		private RectTransform draggedTileTransform = null;
		private Vector3 startDragPosition = Vector3.zero;
		private UIElementBuilderService builderService = null;

		#region Built-in State Overrides

		/// <summary>Called when the component is enabled.</summary>
		protected void OnEnable()
		{
			this.catalog = ServiceLocator.Instance.Get<Catalog>();
			this.wallet = ServiceLocator.Instance.Get<Wallet>();
			this.builderService = ServiceLocator.Instance.Get<UIElementBuilderService>();

			// Stopping by name before starting restarts the fade from zero if the object is
			// re-enabled partway through a fade, so two fades never write alpha at once.
			this.StopCoroutine("FadeCanvasGroup");
			this.StartCoroutine("FadeCanvasGroup");
		}

		/// <summary>Called when the component is disabled.</summary>
		protected void OnDisable()
		{

		}
		#endregion

		/// <summary>
		/// Configure this instance.
		/// </summary>
		protected void Configure()
		{
			// Clearing first lets Configure run again without stacking duplicate tiles.
			this.characterButtonArea.DestroyChildren();

			List<Transaction> transactions = this.catalog.FindTransactions(Tags.CharacterTag);
			this.SetupGraphics(transactions);
		}

		private void SetupGraphics(List<Transaction> transactions)
		{
			foreach (Transaction transaction in transactions)
			{
				Transaction t = transaction;

				// FirstOrDefault yields null when the player owns no instance of this character,
				// which selects the transaction branch below.
				CommodityInstance commodityInstance = this.wallet.GetCommodityInstanceByType(transaction.Identifier).FirstOrDefault();

				UIElementPrefab buttonllt = this.builderService.Build(this.tileButtonPrefab, this.characterButtonArea);

				if (commodityInstance == null)
				{
					buttonllt.Get<UIElementCommodityInstanceButton>().SetData(t);
				}
				else
				{
					buttonllt.Get<UIElementCommodityInstanceButton>().SetData(commodityInstance);
				}
			}

		}

		private IEnumerator FadeCanvasGroup()
		{

			Timer t = new Timer(this.fadeDuration);

			this.fadeCanvasGroup.alpha = 0;
			// Runs once per frame while the timer evaluates true; EaseInExpo keeps alpha near zero
			// early on and rises steeply near the end.
			while (t)
			{
				float easedProgress = Easing.EaseInExpo(0f, 1f, t.progress);
				this.fadeCanvasGroup.alpha = Mathf.Lerp(0f, 1f, easedProgress);
				yield return null;
			}

			// Pins alpha at exactly 1, since the last eased sample inside the loop may stop short
			// of it.
			this.fadeCanvasGroup.alpha = 1f;
		}
	}
}
