/*
 * The score server on the PELSARA backend, a score table being one of the app's leaderboards. A
 * score is posted for the signed-in player, and the backend keeps each player's best. Retrieval
 * asks for the signed-in player's rank, then their own entry at that rank, then the first ten
 * entries. The backend keeps no friends lists or dates, so friends and the date range narrow
 * nothing. A failed request ends the call with its response code as the error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Score;
using Sticky.Utils.Users;

namespace Sticky.Utils.PELSARA
{
    public class PELSARAScoreServer : IScoreServer
    {
        private UserService userService;

        public PELSARAScoreServer(UserService userService)
        {
            this.userService = userService;
        }

        public void SubmitScore(string tableID, int score, SubmitScoreToDBHandler onCompleteCallback)
        {
            userService.GetCurrentUser((success, user) =>
            {
                if (user == null)
                {
                    onCompleteCallback(false, "No current user");
                    return;
                }
                var formPost = new Dictionary<string, object>
                {
                    { "player_id", user.ID },
                    { "score", score },
                };
                Web.Invoke(ScoresPath(tableID), formPost, code => onCompleteCallback(code == Web.ResponseCode.OK, code == Web.ResponseCode.OK ? null : code.ToString()), Web.RequestMethod.POST);
            });
        }

        public void RetrieveScores(string tableID, RetrieveScoreHandler onCompleteCallback, List<IUser> friends = null, DateTime? fromDate = null, DateTime? toDate = null)
        {
            userService.GetCurrentUser((success, user) =>
            {
                if (user == null)
                {
                    onCompleteCallback(false, "No current user", null);
                    return;
                }
                string path = string.Format("apps/{0}/leaderboards/{1}/players/me", Configuration.ApiAppId, tableID);
                Web.Invoke<PELSARAApiResponse<int>>(path, null, (code, rank) =>
                {
                    if (code != Web.ResponseCode.OK)
                    {
                        onCompleteCallback(false, code.ToString(), null);
                        return;
                    }
                    LoadScores(tableID, rank.Data - 1, 1, onCompleteCallback, own =>
                        LoadScores(tableID, 0, 10, onCompleteCallback, top => onCompleteCallback(true, null, new HighscoreData
                        {
                            Rank = rank.Data,
                            Score = own[0].Score,
                            Top10 = top.Select(entry => new UserScore { User = entry.Player.ToUser(entry.Player.ID == user.ID), Score = entry.Score }).ToArray(),
                        })));
                });
            });
        }

        private static string ScoresPath(string tableID)
        {
            return string.Format("apps/{0}/leaderboards/{1}/scores", Configuration.ApiAppId, tableID);
        }

        private static void LoadScores(string tableID, int offset, int count, RetrieveScoreHandler onCompleteCallback, Action<PELSARAScore[]> onLoaded)
        {
            var parameters = new Dictionary<string, object>
            {
                { "offset", offset },
                { "count", count },
            };
            Web.Invoke<PELSARAApiResponse<PELSARAScore[]>>(ScoresPath(tableID), parameters, (code, response) =>
            {
                if (code == Web.ResponseCode.OK)
                {
                    onLoaded(response.Data);
                }
                else
                {
                    onCompleteCallback(false, code.ToString(), null);
                }
            });
        }
    }
}
