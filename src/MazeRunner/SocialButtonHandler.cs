/*
 * Runs a login button: a click pushes a dim layer onto the registered flow layer stack, disables
 * the button and starts a login through the service picked by loginType. When the login callback
 * arrives, the dim layer is removed and the button is re-enabled only if the user is still logged
 * out. On success, the player leaderboard loads on the LeaderboardScreen on the same GameObject.
 * RegisterFlowLayerStack must be called before any click, because SetInput uses flowLayerStack.
 */
using System.Collections.Generic;
using Logger = Sticky.Utils.Logger;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.Users;

namespace MazeRunner
{

	public class SocialButtonHandler : MonoBehaviour
		,ILayerStackInteractor
	{
		
		[TypeDropdown(typeof(LoginService))]
		[SerializeField] protected SerializedType loginType;
		[SerializeField] private UIElement button = null;
		[SerializeField] private FlowCanvas dimCanvas = null;

		private LoginService loginService = null;
		private LeaderboardScreen boardScreen;
		/// <summary>
		/// Holds the dim layers that clicks have pushed, so each completion removes the layer its
		/// click added; with an empty stack nothing is removed.
		/// </summary>
		private Stack<FlowLayer> dimStack = new Stack<FlowLayer> ();
		protected FlowLayerStack flowLayerStack = null;

		protected void Start()
		{
			loginService = (LoginService)ServiceLocator.Instance.Get(loginType);

			boardScreen = GetComponent<LeaderboardScreen> ();

			button.Get<StickyButton> ().Subscribe(OnClick);
			// The button can only be clicked while the user is logged out.
			button.Get<StickyButton> ().SetInteractive(!loginService.IsLoggedIn);

		}

		public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
		{
			this.flowLayerStack = flowLayerStack;
		}

		private void OnClick()
		{
			
			SetInput (false);
			loginService.Login(OnLoginCompleted);
			button.Get<StickyButton> ().SetInteractive (false);
		}

		private void OnLoginCompleted(bool success, string errorType, IAuthenticationData authenticationData)
		{
			SetInput (true);
			button.Get<StickyButton> ().SetInteractive (! loginService.IsLoggedIn);
			if (success) {
				boardScreen.LoadPlayerLeaderBoard ();
			} else {
			}
		}


		private void SetInput(bool enable)
		{
			if (enable) {
				if (dimStack.Count > 0) {
					FlowLayer dimLayer = dimStack.Pop ();
					flowLayerStack.RemoveLayer (dimLayer);
				}
			} else {
				FlowLayer dimLayer = flowLayerStack.PushLayer (dimCanvas);
				dimStack.Push (dimLayer);
			}
		}
	}
}
