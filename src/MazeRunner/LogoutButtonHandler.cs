/*
 * Logs the user out from a button. The button is interactive only while the login service reports
 * a logged-in user. A click dims input and disables the button. The logout callback removes the
 * dim and enables the button again only if the logout failed.
 */
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using UnityEngine;
using System.Collections.Generic;


namespace MazeRunner
{
    public class LogoutButtonHandler : MonoBehaviour, ILayerStackInteractor
    {
        [SerializeField]
        private UIElement button;
        [SerializeField]
        private FlowCanvas dimCanvas;

        private PELSARALoginService loginService;

        private FlowLayerStack flowLayerStack;
        /// <summary>
        /// Pairs each pushed dim layer with one removal, and an enable with an empty stack does
        /// nothing; the flow layer stack must be registered before a click.
        /// </summary>
        private Stack<FlowLayer> dimStack = new Stack<FlowLayer>();

        protected void Start()
        {
            loginService = ServiceLocator.Instance.Get<PELSARALoginService>();

            button.Get<StickyButton>().Subscribe(OnClick);
            button.Get<StickyButton>().SetInteractive(loginService.IsLoggedIn);
        }

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

        private void OnClick()
        {
            SetInput(false);
            loginService.Logout(OnLogoutCompleted);
            button.Get<StickyButton>().SetInteractive(false);
        }

        private void OnLogoutCompleted(bool success, string errorType, IAuthenticationData authenticationData)
        {

            SetInput(true);
            // After a successful logout the button stays disabled, and after a failed one it can
            // be pressed again.
            button.Get<StickyButton>().SetInteractive(!success);
        }


        private void SetInput(bool enable)
        {
            if (enable)
            {
                if (dimStack.Count > 0)
                {
                    FlowLayer dimLayer = dimStack.Pop();
                    flowLayerStack.RemoveLayer(dimLayer);
                }
            }
            else
            {
                FlowLayer dimLayer = flowLayerStack.PushLayer(dimCanvas);
                dimStack.Push(dimLayer);
            }
        }
    }
}
