/*
 * The flow events that screens, popups and game services send on their layer's channel; the
 * links of the flow canvases wait for them to move between states.
 */
using Sticky.Utils.Flow;

namespace MazeRunner
{
	public class ToGame : FlowEvent
	{
	}

	public class ToMainMenu : FlowEvent
	{
	}

	public class ToLevelUp : FlowEvent
	{
	}

	public class ToNextScreen : FlowEvent
	{
	}

	public class ToPartySelect : FlowEvent
	{
	}

	public class ToRunnerOverview : FlowEvent
	{
	}

	public class CharacterSelected : FlowEvent
	{
	}

	public class GameLoaded : FlowEvent
	{
	}

	public class Win : FlowEvent
	{
	}

	public class Lose : FlowEvent
	{
	}

	public class PopupRetry : FlowEvent
	{
	}

	public class Quit : FlowEvent
	{
	}

	public class Close : FlowEvent
	{
	}
}
