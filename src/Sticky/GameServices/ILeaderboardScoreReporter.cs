/*
 * Posts a long or a float score to a leaderboard and reports success through a callback.
 */
using System;

namespace Sticky.GameServices {

public interface ILeaderboardScoreReporter
{
	void Post(long score, string leaderboardId, Action<bool> callback);
	void Post(float score, string leaderboardId, Action<bool> callback);
}

}
