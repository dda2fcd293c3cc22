/*
 * Fills the main-menu character buttons with each party member's outfit sprite when the component
 * is enabled, then hides the buttons and progress bars left over. Both lists are walked in step
 * with the party, so the n-th character gets the n-th button and bar.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using UnityEngine.UI;
using UnityEngine;

namespace MazeRunner
{
    public class MainMenuCharacterButtons : MonoBehaviour
    {
        [SerializeField] private List<Image> buttonGraphics;
        [SerializeField] private List<ProgressBar> progressBars;

        private List<Image> spawned = new List<Image>(3);
        
        private PartyService party;

        private CommoditySpriteLibrary spriteLibrary;

        private void OnEnable()
        {
            party = ServiceLocator.Instance.Get<PartyService>();
            spriteLibrary = ServiceLocator.Instance.Get<CommoditySpriteLibrary>();

            IEnumerator<ProgressBar> barIter = progressBars.GetEnumerator();
            IEnumerator<Image> buttonIter = buttonGraphics.GetEnumerator();

            foreach (Character character in party)
            {
                // The results of MoveNext are ignored, so the party must have no more members than
                // either list. Each character also advances the bar enumerator, so the hiding loop
                // below starts after the bars already in use.
                buttonIter.MoveNext();
                barIter.MoveNext();

                Image image = buttonIter.Current;
                
                image.sprite = spriteLibrary.GetSprite(character.OutfitIdentifier, string.Empty);

                spawned.Add(image);
            }

            // Each unused button is hidden through the parent of its image, which takes the whole
            // button off screen. Unused bars are hidden directly.
            while (buttonIter.MoveNext())
                buttonIter.Current.transform.parent.gameObject.SetActive(false);

            while (barIter.MoveNext())
                barIter.Current.gameObject.SetActive(false);
        }
    }
}
