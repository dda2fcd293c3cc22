/*
 * Fills a count label, an icon and a name label from any of several commodity data types. The cost
 * visualization service turns a CommodityQuantity or ICost into CostVisualizationData. Every
 * public SetData ends in the private SetData, which writes whichever fields are assigned. Services
 * are fetched lazily on first use through the properties.
 */
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	/// <summary>
	/// Field for Commodity Quantity
	/// </summary>
	public class CommodityQuantityField : MonoBehaviour,
		IUIElementSetting<SpriteStringPair>, IUIElementSetting, IUIElementSetting<CommodityQuantity>, IUIElementSetting<ICost>, IUIElementSetting<CostVisualizationData>
	{
		private const string TYPE_VARIABLE_KEY = "currency";
		private const string COUNT_VARIABLE_KEY = "count";

		[SerializeField] protected string id = "commodityquantity";
		[SerializeField] protected LocalizedText count = null;
		[SerializeField] protected GameObject countRoot = null;
		[SerializeField] protected Image icon = null;
		[SerializeField] protected GameObject iconRoot;
		[SerializeField] protected LocalizedText nameField = null;

		private bool initialized = false;
		private CommoditySpriteLibrary spriteLibrary = null;
		private CostVisualizationService costVisualizationService;

		public string Id { get { return this.id; } }

		private CommoditySpriteLibrary SpriteLibrary
		{
			get
			{
				this.GetServices();
				return this.spriteLibrary;
			}
		}
		private CostVisualizationService CostVisualization
		{
			get
			{
				this.GetServices();
				return this.costVisualizationService;
			}
		}

		public void SetData(CommodityQuantity data)
		{
			this.SetData(this.CostVisualization.VisualizeCostWithName(data));
		}

		public void SetData(ICost data)
		{
			this.SetData(this.CostVisualization.VisualizeCostWithName(data));
		}

		/// <summary>
		/// Sets the field from a sprite and string pair.
		/// </summary>
		public void SetData(SpriteStringPair data)
		{
			this.SetData(data.String, data.Sprite, null);
		}

		public void SetData(CostVisualizationData data)
		{
			this.SetData(data.FormattedQuantity, data.Icon, data.Name);
		}

		/// <summary>
		/// Sets up the collecting animation on this quantity field.
		/// </summary>
		public void SetAnimationTarget(System.Collections.Generic.IEnumerable<CommodityType> commodities)
		{
			// Each call adds another animator component to the icon object.
			Pickups.CommodityPickupAnimator animator = icon.gameObject.AddComponent<Pickups.CommodityPickupAnimator>();
			animator.SetCommodities(commodities);
		}

		private void SetData(string formattedQuantityString, Sprite iconSprite, StringItem name = null)
		{
			if (this.count != null)
			{
				var item = new UnlocalizedStringItem(formattedQuantityString);
				// When count and nameField are the same LocalizedText, the quantity and the name
				// are injected into one template as its count and currency variables; otherwise
				// each label's text is replaced.
				if (this.count == this.nameField)
				{
					this.count.SetVariable(COUNT_VARIABLE_KEY, item);
				}
				else
				{
					this.count.UpdateText(item);
				}

				// The count row is hidden for an empty quantity string, and countRoot has to be
				// assigned whenever count is.
				this.countRoot.SetActive(formattedQuantityString != string.Empty);
			}

			if (this.icon != null)
			{
				this.icon.sprite = iconSprite;
				// A null sprite hides the icon row.
				this.iconRoot.gameObject.SetActive(iconSprite != null);
			}

			if (this.nameField != null)
			{
				if (name == null)
				{
					// A missing name, as from a SpriteStringPair, blanks the label instead of
					// leaving older text.
					name = new UnlocalizedStringItem(string.Empty);
				}

				if (this.nameField == this.count)
				{ 
					this.nameField.SetVariable(TYPE_VARIABLE_KEY, name);
				}
				else
				{
					this.nameField.UpdateText(name);
				}
			}
		}

        private void GetServices()
        {
            // The initialized flag makes the service lookups happen only once per component.
            if (this.initialized)
            {
                return;
            }

            this.spriteLibrary = ServiceLocator.Instance.Get<CommoditySpriteLibrary>();
            this.costVisualizationService = ServiceLocator.Instance.Get<CostVisualizationService>();

            this.initialized = true;
        }
	}
}
