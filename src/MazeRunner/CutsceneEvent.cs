/*
 * Raised on GlobalEvents when a cutscene starts and when it ends.
 */
using Sticky.Utils;

namespace MazeRunner
{
	public class CutsceneEvent : IEvent
	{
		public CutsceneEvent(CutsceneSequence cutscene, bool isStarted)
		{
			Cutscene = cutscene;
			IsStarted = isStarted;
		}

		public CutsceneSequence Cutscene { get; private set; }
		public bool IsStarted { get; private set; }
	}
}
