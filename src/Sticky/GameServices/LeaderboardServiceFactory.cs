/*
 * Builds LeaderboardService from the locator. The PELSARA user service is passed in as its
 * UserService, together with the chapter and score tracker services that decide the leaderboard id
 * and the posted score.
 */
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Services;
using UnityEngine;
using Logger = Sticky.Utils.Logger;


namespace Sticky.GameServices
{
	public class LeaderboardServiceFactory
		: IServiceFactory<LeaderboardService>
	{		
		public LeaderboardService Construct(IServiceLocator serviceLocator)
		{
            ChapterService chapterService = serviceLocator.Get<ChapterService>();
            PELSARAUserService user = serviceLocator.Get<PELSARAUserService>();
            ScoreTrackerService scoreTrackerService = serviceLocator.Get<ScoreTrackerService>();
			return new LeaderboardService(chapterService, user, scoreTrackerService);
		}
	}
}
