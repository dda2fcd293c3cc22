/*
 * Sent on the flow by PELSARALoginAction once the sign-in it started has answered, whatever the
 * outcome, so the screen can move on.
 */
using Sticky.Utils.Flow;

namespace Sticky.Utils.Users
{
	public class LoginCompletedFlowEvent : FlowEvent
	{
	}
}
