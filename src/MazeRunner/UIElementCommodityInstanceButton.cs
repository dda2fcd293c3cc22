/*
 * A tile button showing a commodity, either one on sale (a transaction, with its cost when it has
 * one) or one owned (an instance): its icon and name, plus an optional type icon. Each part can be
 * shown or hidden, and the tile can be highlighted and its overlay tinted.
 */
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	public class UIElementCommodityInstanceButton : MonoBehaviour , IUIElementSetting , IUIElementSetting<Transaction> , IUIElementSetting<CommodityInstance>
	{
		public enum UIProperty
		{
			TypeIcon,
			NameText,
			Cost
		}
		
		[SerializeField]
		private string id = "commodityinstancebutton";
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Image typeIcon;
		[SerializeField]
		private LocalizedText nameText;
		[SerializeField]
		private CommodityQuantityField cost;
		[SerializeField]
		private GameObject highlight;
		[SerializeField]
		private Image overlay;
		
		public string Id { get { return id; } }
		public Sprite TypeIcon { set { typeIcon.sprite = value; } }
		
		
		public void SetData(Transaction transaction)
		{
			Show(new CommodityType(transaction.Identifier));
			var costs = transaction.GetCosts(ServiceLocator.Instance.Get<Wallet>());
			ActivateProperty(UIProperty.Cost, costs.Any());
			if (costs.Any())
				cost.SetData(costs.First());
		}
		
		public void SetData(CommodityInstance instance)
		{
			Show(instance.CommodityType);
			ActivateProperty(UIProperty.Cost, false);
		}
		
		public void ActivateProperty(UIProperty property, bool active)
		{
			var part = property == UIProperty.TypeIcon ? typeIcon.gameObject : property == UIProperty.NameText ? nameText.gameObject : cost.gameObject;
			part.SetActive(active);
		}
		
		public void SetHighlight(bool highlighted)
		{
			highlight.SetActive(highlighted);
		}
		
		public void SetOverlayColor(Color color)
		{
			overlay.color = color;
		}
		
		private void Show(CommodityType type)
		{
			icon.sprite = ServiceLocator.Instance.Get<CommoditySpriteLibrary>().GetSprite(type);
			nameText.UpdateText(ServiceLocator.Instance.Get<CommodityDescriptionLibrary>().GetCommodityName(type));
			ActivateProperty(UIProperty.TypeIcon, false);
		}
	}
}
