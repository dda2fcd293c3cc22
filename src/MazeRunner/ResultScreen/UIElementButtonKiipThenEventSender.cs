/*
 * The result screen's reward button: it was to show a Kiip reward moment and then send its flow
 * event. The game holds no Kiip SDK, so a click sends the event at once.
 */
using Sticky.Utils.Flow;

namespace MazeRunner.ResultScreen
{
	public class UIElementButtonKiipThenEventSender : ButtonEventSender
	{
	}
}
