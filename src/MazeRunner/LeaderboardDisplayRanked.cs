/*
 * Shows the part of a leaderboard around the player. Loading first gets the current user, then
 * asks the API for the player's rank and loads a page starting just before it. If the rank request
 * fails, the display ends as loaded but shows notListedDisplay instead of content.
 */
using IO.Swagger.Model;
using Sticky.GameServices;
using Sticky.Utils.Users;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Services;
using UnityEngine;
using Sticky.Utils;


namespace MazeRunner
{
    public class LeaderboardDisplayRanked : LeaderboardDisplay
    {
        public int TotalScores
        {
            get; set;
        }

        [SerializeField] private GameObject notListedDisplay;
        
        protected override void LoadLeaderboard()
        {

            notListedDisplay.SetActive(false);

            UserService userService = ServiceLocator.Instance.Get<PELSARAUserService>();
            userService.GetCurrentUser(OnUserLoaded);
        }


        private void OnUserLoaded(bool success, IUser currentUser)
        {
            Debug.Log("WOW2");
            if (!success) {
                OnLeaderboardErrorEvent();
                return ;
            }

            string requestURL = string.Format("apps/{0}/leaderboards/{1}/players/me",
                Configuration.ApiAppId, LeaderboardId);
            Web.Invoke<PELSARAApiResponse<int>>(requestURL, null, OnPlayerRankLoaded);
        }

        private void OnPlayerRankLoaded(Web.ResponseCode code, PELSARAApiResponse<int> response)
        {
            bool success = (code == Web.ResponseCode.OK && response.Error == null);
            if (success) {
                // The API rank is one-based, and the offset centres the player in the three-row
                // page; e.g. rank 5 gives index 4 and offset 4 - 1 = 3, while rank 1 gives max(-1,
                // 0) = 0.
                int rank = response.Data - 1;
                int offset = Mathf.Max(rank - Mathf.FloorToInt(MAX_TABLE_LENGTH / 2f), 0);

                LoadScores(offset);
                notListedDisplay.SetActive(false);
            } else {
                OnLeaderboardLoadedEvent();
                contentDisplay.SetActive(false);
                loadingDisplay.SetActive(false);
                notListedDisplay.SetActive(true);
            }
        }
    }
}
