/*
 * Shows the purchase confirmation for the most recent transaction. On enable it pops that
 * transaction and, if it carries the instanced tag, renders the bought character in the default
 * outfit into a new RenderTexture shown by a RawImage. It also fills the {name} variable of the
 * title, header and description labels with the item's name. On disable it broadcasts a
 * TransactionHandledEvent for that transaction, then releases the texture and disposes the
 * renderer. Awake must run before OnEnable because OnEnable uses the services Awake looks up.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using UnityEngine.UI;
using GalvaVik;

namespace MazeRunner
{
    public class CharacterTransactionSuccessfulDisplay : MonoBehaviour
    {
        /// <summary>
        /// Broadcast through GlobalEvents when the display is disabled, carrying the transaction
        /// that was shown so listeners know it has been dealt with.
        /// </summary>
        public class TransactionHandledEvent : IEvent
        {
            public readonly Transaction Transaction;

            public TransactionHandledEvent( Transaction transaction)
            {
                Transaction = transaction;
            }
        }

        /// <summary>
        /// Texture size in pixels, 512 wide by 640 tall, which gives a portrait aspect of 0.8.
        /// </summary>
        const int TEXTURE_HEIGHT = 640;
        const int TEXTURE_WIDTH = 512;

        [SerializeField]
        RawImage characterImage;
        [SerializeField]
        UIElement titleElement;
        [SerializeField]
        LocalizedText headerLabel;
        [SerializeField]
        LocalizedText descriptionLabel;

        RecentTransactionsService recentTransactions;
        GlobalEvents globalEvents;
        CommodityDescriptionLibrary descriptionLibrary;

        /// <summary>
        /// Set on every enable from the popped transaction and read again in OnDisable, so the
        /// handled event names the same transaction that was displayed.
        /// </summary>
        Transaction currentTransaction;

        CharacterDisplayRenderer characterRenderer;
        RenderTexture texture;

        protected void Awake()
        {
            var graphicLibrary = ServiceLocator.Instance.Get<CommodityGraphicLibrary>();
            characterRenderer = new CharacterDisplayRenderer( graphicLibrary );

            recentTransactions = ServiceLocator.Instance.Get<RecentTransactionsService>();
            descriptionLibrary = ServiceLocator.Instance.Get<CommodityDescriptionLibrary>();
            globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
        }
        protected void OnEnable()
        {

            // Pop removes the entry, so each enable uses up one recent transaction; the rest of
            // the method assumes one is there.
            currentTransaction = recentTransactions.Pop().Transaction;
            // Only instanced transactions get a preview and a name; for any other transaction the
            // image and labels keep whatever they showed before.
            if ( currentTransaction.HasTags( Tags.InstancedTag ) )
            {
                var commodityType = new CommodityType( currentTransaction.Identifier );

                // Approximate a correct color and aspect ratio for our texture
                texture = new RenderTexture( TEXTURE_WIDTH, TEXTURE_HEIGHT, 16 );
                // The constructor's third argument requests a 16-bit depth buffer for the 3D
                // model. The format is then set to ARGB32 so the renderer's fully transparent
                // clear color keeps its alpha.
                texture.format = RenderTextureFormat.ARGB32;

                // Uses the overload that takes a character type and an outfit type, so the
                // character always appears in the default outfit here.
                if( characterRenderer == null )
                {
                    characterRenderer = new CharacterDisplayRenderer( ServiceLocator.Instance.Get<CommodityGraphicLibrary>() );
                }
                characterRenderer.Begin( 
                    commodityType, 
                    Store.Commodities.OutfitDefault, 
                    texture
                );
                 
                characterImage.texture = texture;
                
                var commodityName = descriptionLibrary.GetCommodityName( new CommodityType( currentTransaction.Identifier ) );
                // Our generic elements for displaying item feedback use a {name} field
                // Setting it here
                titleElement.Get<UIElementTextSetting>().GetComponentInChildren<LocalizedText>().SetVariable( "name", commodityName );
                // These uses a similar '{name} field
                headerLabel.SetVariable("name", commodityName);
                descriptionLabel.SetVariable("name", commodityName);
            }
        }
        protected void OnDisable()
        {
            globalEvents.Invoke( new TransactionHandledEvent( currentTransaction ) );
            // The texture is null if no instanced transaction has been shown; Release frees its
            // GPU memory and Destroy removes the object itself.
            if( texture != null )
            {
                texture.Release();
                Destroy( texture );
            }
            
            if( characterRenderer != null )
            {
                characterRenderer.Dispose();
                characterRenderer = null;
            }
        }
    }
}
