/*
 * Fills one leaderboard row. Rank, name, score and the reward text are each wrapped as unlocalized
 * strings so they appear verbatim, and the reward sprite goes into the icon image.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
    public class LeaderboardDisplayEntry : MonoBehaviour
    {
        [SerializeField] LocalizedText entryRank;
        [SerializeField] LocalizedText entryName;
        [SerializeField] LocalizedText entryScore;
        [SerializeField] Image entryRewardIcon;
        [SerializeField] LocalizedText entryRewardText;

        public void SetInfo(int rank, string name, string score, SpriteStringPair reward)
        {
            // Rank is printed with int.ToString, so 3 shows as "3" with no ordinal suffix.
            var rankItem = new UnlocalizedStringItem(rank.ToString());
            var nameItem = new UnlocalizedStringItem(name);
            var scoreItem = new UnlocalizedStringItem(score);
            var rewardItem = new UnlocalizedStringItem(reward.String);

            entryRank.UpdateText(rankItem);
            entryName.UpdateText(nameItem);
            entryScore.UpdateText(scoreItem);
            entryRewardIcon.sprite = reward.Sprite;
            entryRewardText.UpdateText(rewardItem);
        }
    }
}
