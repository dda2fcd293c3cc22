/*
 * Kinds of daily event: none, a gift or a quest.
 */
namespace MazeRunner 
{
	public enum DailyEvents
	{
		NONE,

		GIFT,
		QUEST
	}
}
