/*
 * A leaderboard service that submits an integer score to a table and retrieves the scores of a
 * table. Retrieval can be narrowed to a friends list and an optional date range. Both calls report
 * back through handlers that carry a success flag and error text, and retrieval also returns the
 * score data.
 */
using System;
using System.Collections.Generic;

using Sticky.Utils.Services;
using Sticky.Utils.Users;

namespace Sticky.Utils.Score 
{
public delegate void SubmitScoreToDBHandler (bool success, string error);
public delegate void RetrieveScoreHandler (bool success, string error, HighscoreData score);

public interface IScoreServer : IService
{
	void RetrieveScores (string tableID, RetrieveScoreHandler onCompleteCallback, List<IUser> friends = null, DateTime? fromDate = null, DateTime? toDate = null);
	void SubmitScore (string tableID, int score, SubmitScoreToDBHandler onCompleteCallback);
}

}
