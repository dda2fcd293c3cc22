/*
 * Shows a daily-tournament leaderboard of the player and friends. On enable it asks the user
 * service for the current user and for the playing friends, and both answers arrive through
 * callbacks. The friends list is passed to ScoreService, whose result fills the player's own row
 * and up to four friend rows. TournamentScore is one such row, setting its name, avatar, rank and
 * score text.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using UnityEngine;

namespace MazeRunner
{
    public class TournamentScore : MonoBehaviour
    {
        [SerializeField] private LocalizedText rank;
        [SerializeField] private LocalizedText userName;
        [SerializeField] private UnityEngine.UI.Image scoreImage;
        [SerializeField] private LocalizedText score;
        [SerializeField] private UnityEngine.UI.Image scoreRewardImage;

        private AvatarIconService avatarIconService;

        public void SetUser(string name, string avatarURL)
        {
            userName.UpdateText(new UnlocalizedStringItem(name, StringItem.Effect.NoEffect));
            // The avatar image is loaded by AvatarIconService from the given URL; an empty URL is
            // passed when the current user cannot be fetched.
            ServiceLocator.Instance.Get<AvatarIconService>().LoadAvatar(scoreImage, avatarURL);
        }

        public void SetScore(int rank, int score)
        {
            this.rank.UpdateText(new UnlocalizedStringItem(rank.ToString(), StringItem.Effect.NoEffect));
            this.score.UpdateText(new UnlocalizedStringItem(score.ToString(), StringItem.Effect.NoEffect));
        }
    }

    public class TournamentUI : MonoBehaviour
    {
        [SerializeField] private TournamentScore yourScore;
        [SerializeField] private TournamentScore[] scores;

        private ScoreService scoreService;
        private IUserService userService;

        private void OnEnable()
        {
            scoreService = ServiceLocator.Instance.Get<ScoreService>();
            userService = ServiceLocator.Instance.Get<IUserService>();
            // The two requests are independent, so the player's name may be set before or after
            // the scores arrive.
            userService.GetCurrentUser(OnGetCurrentUser);
            userService.GetPlayingFriends(OnGetPlayingFriends);
        }

        private void OnGetCurrentUser(bool success, IUser user)
        {
            if (success)
            {
                yourScore.SetUser(user.FirstName, user.AvatarURL);
            }
            else
            {
                yourScore.SetUser("You", string.Empty);
            }
        }

        private void OnGetPlayingFriends(bool success, List<IUser> users)
        {
            // Without a friends list no scores are requested, and every row keeps its previous
            // state.
            if (!success)
            {
                return;
            }
            scoreService.GetScores("daily tournament", OnGetScores, users);
        }

        public void OnGetScores(bool success, HighscoreData score)
        {
            if (!success)
            {
                return;
            }
            yourScore.SetScore(score.Rank, score.Score);
            // Fills exactly four rows from Top10, so scores needs at least four entries. With two
            // top entries, rows 0 and 1 show ranks 1 and 2 and rows 2 and 3 are hidden. The rank
            // shown is the position in Top10, not score.Rank.
            for (int i = 0; i < 4; ++i)
            {
                UserScore user = null;
                if (score.Top10.Length > i)
                {
                    user = score.Top10[i];
                }
                scores[i].gameObject.SetActive(user != null);
                if (user != null)
                {
                    scores[i].SetUser(user.User.FirstName, user.User.AvatarURL);
                    scores[i].SetScore(i+1, user.Score);
                }
            }
        }

    }
}
