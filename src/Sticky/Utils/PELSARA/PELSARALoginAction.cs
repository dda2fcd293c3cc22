/*
 * Flow action that asks the PELSARA user service for the current user. When that call answers, it
 * sends a LoginCompletedFlowEvent through the registered channel. The event is sent whether or not
 * the call succeeded, and nothing is sent if no dispatcher was registered through
 * RegisterCommunicationChannel.
 */
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using UnityEngine;
using Logger = Sticky.Utils.Logger;

namespace Sticky.Utils.PELSARA
{
	public class PELSARALoginAction : FlowAction, ICommunicant
	{
		private IEventDispatcher dispatcher = null;

		public void RegisterCommunicationChannel(IEventDispatcher dispatcher)
		{
			this.dispatcher = dispatcher;
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			var userService = ServiceLocator.Instance.Get<PELSARAUserService>() as IUserService;
			userService.GetCurrentUser(OnLoginCompleted, true);
		}

		private void OnLoginCompleted(bool success, IUser user)
		{
            if (dispatcher != null)
            {
				dispatcher.Invoke<LoginCompletedFlowEvent>(new LoginCompletedFlowEvent());
            }
		}
    }
}
