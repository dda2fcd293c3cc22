/*
 * Posts the current score to the PELSARA leaderboard for the current chapter. PostScore gets the
 * current user, stores the caller's callback and sends the player id and rounded score by POST.
 * OnPostScoreResponse then passes on the rank and score from the server's entry. The stored
 * callback also serves as the busy flag: FinishPostScore clears it before invoking it, so one post
 * completes before the next is accepted.
 */
using System.Collections.Generic;
using UnityEngine;
using Logger = Sticky.Utils.Logger;

using Sticky.Utils;
using static Sticky.Utils.JSON;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.PELSARA;
using MazeRunner;


namespace Sticky.GameServices
{
	public class LeaderboardService
		: IService
	{
		public delegate void PostScoreCallback(bool success, int highestRank, float highestScore);

		public LeaderboardService(ChapterService chapterService, UserService userService, ScoreTrackerService scoreTrackerService)
		{
			this.chapterService = chapterService;
			this.userService = userService;
			this.scoreTrackerService = scoreTrackerService;
		}

		public string CurrentLeaderboardID
		{
			get
			{
				return GetChapterLeaderboardId(chapterService.CurrentChapter);

			}
		}

		public void PostScore(PostScoreCallback callback)
		{
			// A call made while a post is waiting fails at once with rank 0 and score 0. It leaves
			// the pending callback in place.
			if (postScoreCallback != null)
			{
				Debug.LogWarning("Already posting score!");
				callback(false, 0, 0);
				return;
			}

			userService.GetCurrentUser((success, user) =>
			                         {
				if (user == null)
				{
					Debug.Log("No current user. Unable to post score.");
					callback(false, 0, 0);
					return;
				}

				postScoreCallback = callback;

				string path = string.Format("apps/{0}/leaderboards/{1}/scores", Configuration.ApiAppId, CurrentLeaderboardID);
				var formPost = new Dictionary<string, object>();
				formPost.Add("player_id", user.ID);
				// The tracked float score is sent as an integer; for example, 1234.6 is sent as
				// 1235.
				formPost.Add("score", Mathf.RoundToInt(scoreTrackerService.Score));

				Web.Invoke<PELSARAApiResponse<LeaderboardEntry>>(path, formPost, OnPostScoreResponse, Web.RequestMethod.POST);
			                         }, false);
		}

		public string GetChapterLeaderboardId(ChapterService.Chapter chapter)
		{
			// For example, chapter index 3 gives the id "lb_chapter_3".
			return  string.Format("lb_chapter_{0}", chapter.ChapterIndex);

		}

		private void OnPostScoreResponse(Web.ResponseCode code, PELSARAApiResponse<LeaderboardEntry> response)
		{
			if (code == Web.ResponseCode.OK)
			{
				// Rank and score come from the entry the server returns, not from the local values
				// that were sent.
				FinishPostScore(true, response.Data.Rank, response.Data.Score);
			}
			else
			{
				FinishPostScore(false, 0, 0);
			}
		}


		private void FinishPostScore(bool success, int highestRank = 0, float highestScore = 0)
		{
			// The field is cleared before the call so that the callback can start a new post
			// straight away.
			var cb = postScoreCallback;
			postScoreCallback = null;
			cb (success, highestRank, highestScore);
		}


		private ChapterService chapterService;
		private UserService userService;
		private ScoreTrackerService scoreTrackerService;
		private PostScoreCallback postScoreCallback;

	}
}
