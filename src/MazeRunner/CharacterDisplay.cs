/*
 * Keeps one character model under this object and in step with that character's outfit.
 * DisplayCharacter changes which Character is tracked and moves the OnOutfitAssigned subscription
 * from the old character to the new one, then rebuilds the model. Each later outfit change on the
 * tracked character rebuilds the model again. Models live under a child container that is created
 * on first use and carries RunnerGraphics and an AnimationPlayer; Clear or destroying this object
 * removes that container.
 */
using GalvaVik;
using UnityEngine;
using Store;
using MazeMovement;
using Sticky.Utils;
using Sticky.Utils.Services;
using Commodities=Store.Commodities;

namespace MazeRunner
{
    public class CharacterDisplay : MonoBehaviour, ICharacterDisplay
    {
        public Character CurrentCharacter{ get; private set; }
        private CommodityGraphicLibrary graphicsLibrary;
        protected RunnerGraphics graphicContainer{ get; private set;}

        public virtual void DisplayCharacter(Character character)
        {
            // Passing the character already shown does nothing, so repeated calls don't rebuild
            // the model; passing null still rebuilds, asking the library for graphics with a null
            // character and outfit.
            if( character == CurrentCharacter && CurrentCharacter != null)
            {
                return;
            }

            if(CurrentCharacter != null)
            {
                // Unsubscribing first stops the old character's outfit changes from rebuilding the
                // model after it is no longer displayed.
                CurrentCharacter.OnOutfitAssigned -= OnOutfitAssigned;
            }

            CurrentCharacter = character;
            if(CurrentCharacter == null )
            {
               CreateCharacterGraphics( null, null );
            }else{

                //track outfit changes for the current character
                CurrentCharacter.OnOutfitAssigned += OnOutfitAssigned;
                CreateCharacterGraphics( CurrentCharacter, character.OutfitIdentifier );
            }
        }

        /// <summary>
        /// Clear the view of any character graphics.
        /// </summary>
        public virtual void Clear()
        {
            if( CurrentCharacter != null )
            {
                CurrentCharacter.OnOutfitAssigned -= OnOutfitAssigned;
            }
            CurrentCharacter = null;
            if( graphicContainer != null )
            {
                // DestroyImmediate removes the container in the same frame; clearing the reference
                // makes the next CreateCharacterGraphics build a fresh container.
                DestroyImmediate( graphicContainer.gameObject );
                graphicContainer = null;
            }
        }

        protected void OnDestroy()
        {
            Clear();
        }

        protected virtual void SetupGraphicsContainer()
        {
            var newContainer = new GameObject( "Graphics Container" );
            var newContainerTransform = newContainer.transform;
            newContainerTransform.SetParent( transform );
            newContainerTransform.localPosition = Vector3.zero;
            newContainerTransform.localRotation = Quaternion.identity;
            newContainerTransform.localScale    = Vector3.one;

            graphicContainer     = newContainer.AddComponent< RunnerGraphics >();
            var animationPlayer  = newContainer.AddComponent< AnimationPlayer >();

            // Gives the animation player the container's graphics component, so it drives whatever
            // model is placed under the container.
            animationPlayer.Graphics = graphicContainer;
        }

        protected virtual void CreateCharacterGraphics(Character character, CommodityType? outfit)
        {
            if( graphicContainer == null)
            {
                SetupGraphicsContainer();
            }
            // The library is looked up the first time a model is built and reused after that.
            graphicsLibrary = graphicsLibrary ?? ServiceLocator.Instance.Get<CommodityGraphicLibrary>();
            GameObject graphics    = graphicsLibrary.InstantiateGraphicsForCharacter( character, outfit );
            
            // Old children are destroyed before the new model is attached, so the container only
            // ever holds the latest model.
            graphicContainer.transform.DestroyChildrenImmediate();

            //attach the new GO to the graphic contrainer.
            graphics.transform.SetParent( graphicContainer.transform, false); 
        }

        protected virtual void OnOutfitAssigned( Character character, CommodityInstance outfit)
        {
            // Ignores events from any character other than the one currently shown.
            if( CurrentCharacter == character)
            {
                CreateCharacterGraphics( character , outfit.CommodityType );
            }
        }
    }
}
