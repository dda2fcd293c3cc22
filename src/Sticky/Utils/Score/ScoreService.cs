/*
 * The player's scores per score table: the best score kept on the device (-1 while there is none),
 * raised by each better score submitted, and the score server that scores are submitted to and the
 * standings read from.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using UnityEngine;

namespace Sticky.Utils.Score
{
	public class ScoreService : IService
	{
		private const string LOCAL_SCORE_KEY = "localscore_";

		private readonly IScoreServer server;

		public ScoreService(IScoreServer server)
		{
			this.server = server;
		}

		public int GetLocalScore(string tableID)
		{
			return PlayerPrefs.GetInt(LOCAL_SCORE_KEY + tableID, -1);
		}

		public void SubmitScore(string tableID, int score, Action<bool> callback)
		{
			if (score > GetLocalScore(tableID))
			{
				PlayerPrefs.SetInt(LOCAL_SCORE_KEY + tableID, score);
			}
			server.SubmitScore(tableID, score, (success, error) => callback(success));
		}

		public void GetScores(string tableID, Action<bool, HighscoreData> callback, List<IUser> friends)
		{
			server.RetrieveScores(tableID, (success, error, score) => callback(success, score), friends);
		}
	}

	public class ScoreServiceFactory : IServiceFactory<ScoreService>
	{
		public ScoreService Construct(IServiceLocator serviceLocator)
		{
			return new ScoreService(serviceLocator.Get<IScoreServer>());
		}
	}
}
