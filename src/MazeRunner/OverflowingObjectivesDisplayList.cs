/*
 * Caps the collected objective list at maxObjectives and reports the number dropped through a
 * localized overflow text, picking a singular or plural message.
 */
using System.Collections.Generic;
using Objectives;
using Sticky.Models;
using Sticky.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
    public class OverflowingObjectivesDisplayList : ObjectivesDisplayList
    {
        [SerializeField] private LocalizedText overflowText;
        [SerializeField] private SerializedString singleObjectiveOverflowText;
        [SerializeField] private SerializedString multiObjectiveOverflowText;
        [SerializeField] private int maxObjectives = 3;

        protected override IList<ObjectiveState> CollectObjectives()
        {
            IList<ObjectiveState> objectives = base.CollectObjectives();

            // For example, 5 objectives with the default maximum of 3 give an overflow of 2: the
            // plural text is shown and indexes 4 and 3 are removed. With 2 objectives the overflow
            // is -1, which hides the text.
            int overflow = objectives.Count - maxObjectives;

            SetOverflow(overflow);

            // Removes from the end so lower indexes stay valid. The i >= 0 test stops a negative
            // maxObjectives from removing past index 0.
            for(int i = objectives.Count - 1; i >= maxObjectives && i >= 0; --i)
            {
                objectives.RemoveAt(i);
            }
            return objectives;
        }

        private void SetOverflow(int overflow)
        {
            bool displayOverflow = overflow > 0;
            if(overflowText != null)
                overflowText.gameObject.SetActive(displayOverflow);

            if (displayOverflow && overflowText != null)
            {
                StringItem langStringItem = overflow == 1 ? singleObjectiveOverflowText : multiObjectiveOverflowText;
                // The count is formatted with group separators and forced to upper case, then
                // substituted for the "count" parameter of the chosen message.
                StringItem countStringItem = new Sticky.Utils.Localization.UnlocalizedStringItem(overflow.ToString("N0"),
                    StringItem.Effect.ForcedUpper);
                langStringItem.SetParameter("count", countStringItem);
                overflowText.UpdateText(langStringItem);
            }
        }

    }
}
