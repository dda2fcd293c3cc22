/*
 * Store button that runs a transaction when pressed and shows its cost. The clickable StickyButton
 * comes from the direct reference if set, else from the UI element wrapper, and Start subscribes
 * the base class's PerformTransaction to it. SetData initialises the base with a transaction and
 * commodity instance, then shows a cost icon and quantity.
 */
using System;
using SLinq;
using Sticky.Utils;
using Store;
using UnityEngine;

namespace MazeRunner
{
	public class TransactionButton : 
	BaseTransactionButton
	{
		[SerializeField]	private UIElement commodityQuantityField;
        [SerializeField]	private UIElement buttonElement;
        [SerializeField]	private StickyButton button;

        public StickyButton Button {
            get { 
                // The direct reference wins; when it is unset, the element lookup runs again on
                // every read.
                if ( button != null ) { 
                    return button; 
                }
                if ( buttonElement != null ) { 
                    return buttonElement.Get<StickyButton>(); 
                }
                return null;
            }
        }

		protected void Start()
		{
            var v_button = Button;
            // With neither reference set, the button shows data but never triggers a transaction.
            if ( v_button != null ) {
                v_button.Subscribe( PerformTransaction );
            }
		}
		
		public void SetData(Transaction transaction, CommodityInstance instance)
		{
			InitializeData(transaction, instance);
			VisualizeTransaction();
		}
		
		private void VisualizeTransaction()
		{
			// Only the first cost entry is shown, as an icon paired with its formatted quantity.
			var costData = costVisualizations.First();
			var spriteStringPair = new SpriteStringPair(costData.Icon, costData.FormattedQuantity);
			commodityQuantityField.Get<IUIElementSetting<SpriteStringPair>>().SetData(spriteStringPair);
		}
	}
}
