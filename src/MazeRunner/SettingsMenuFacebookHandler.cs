/*
 * Chooses which login panel the settings menu shows. Each time the object is enabled it shows a
 * loading area, pings the server, and then asks the login service to check the login. With a
 * connection it shows the login or logout area according to IsLoggedIn and wires the matching
 * button. Without one, both areas stay hidden and a no-internet text is shown. Login and logout
 * clicks dim input, and their callbacks remove the dim and run the whole check again.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Server;
using Sticky.Utils.Services;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Users;
using UnityEngine;

namespace MazeRunner
{
    public class SettingsMenuFacebookHandler : MonoBehaviour, ILayerStackInteractor
    {
        [SerializeField]
        private GameObject loginArea;
        [SerializeField]
        private GameObject logoutArea;
        [SerializeField]
        private GameObject noInternetText;
        [SerializeField]
        private GameObject loadingArea;
        [SerializeField]
        private UIElement loginButton;
        [SerializeField]
        private UIElement logoutButton;
        private PELSARALoginService loginService;
        private PingServer pingService;

        [SerializeField]
        private FlowCanvas dimCanvas;

        protected FlowLayerStack flowLayerStack;
        private Stack<FlowLayer> dimStack = new Stack<FlowLayer>();
        private bool isConnection;
        /// <summary>
        /// Set while a ping or login check is running so that repeated Init calls return early;
        /// DefineLoginState clears it.
        /// </summary>
        private bool isLoading;


        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

        protected void OnEnable()
        {
            Init();
        }

        protected void OnDestroy()
        {
            if (pingService != null)
            {
                pingService.PingCompletedEvent -= OnConnectionDecision;
            }
        }

        private void Init()
        {
            if (isLoading)
            {
                return;
            }

            isLoading = true;
            loginArea.SetActive(false);
            logoutArea.SetActive(false);
            loadingArea.SetActive(true);

            pingService = ServiceLocator.Instance.Get<PingServer>();
            // Removing before adding keeps exactly one subscription across repeated Init calls.
            pingService.PingCompletedEvent -= OnConnectionDecision;
            pingService.PingCompletedEvent += OnConnectionDecision;
            pingService.Ping();
        }

        private void OnConnectionDecision(PingServer instance, bool success, double serverTime)
        {
            isConnection = success;
            // Unity's null comparison is true for a destroyed object, so the login check is
            // skipped once loadingArea has been destroyed.
            if (loadingArea != null)
            {
                loadingArea.SetActive(false);
                loginService = ServiceLocator.Instance.Get<PELSARALoginService>();
                loginService.CheckLogin(DefineLoginState);
            }
        }

        private void DefineLoginState(bool success, string error, IAuthenticationData data)
        {
            // this == null is true once Unity has destroyed this component, so a late callback
            // touches no UI.
            if (this == null)
            {
                return;
            }

            // Login state comes from the service's IsLoggedIn, not from the callback's success
            // flag.
            if (isConnection)
            {
                bool isLoggedIn = IsLoggedIn();
                loginArea.SetActive(!isLoggedIn);
                logoutArea.SetActive(isLoggedIn);

                if (isLoggedIn)
                {
                    // Remove-then-add keeps a single listener, even though this runs after every
                    // check.
                    logoutButton.Get<StickyButton>().onClick.RemoveListener(OnLogoutButtonClicked);
                    logoutButton.Get<StickyButton>().onClick.AddListener(OnLogoutButtonClicked);
                }
                else
                {
                    loginButton.Get<StickyButton>().onClick.RemoveListener(OnLoginButtonClicked);
                    loginButton.Get<StickyButton>().onClick.AddListener(OnLoginButtonClicked);
                }
            }
            // Runs whatever the ping result was, so the no-internet text follows the latest ping.
            noInternetText.SetActive(!isConnection);
            isLoading = false;
        }

        private bool IsLoggedIn()
        {
            return loginService.IsLoggedIn;
        }

        private void OnLoginButtonClicked()
        {
            SetInput(false);
            loginService.Login(OnLoginCompleted);
        }

        private void OnLoginCompleted(bool success, string errorType, IAuthenticationData authenticationData)
        {
            SetInput(true);
            // Repeats the ping and the check so that the panels show the new login state.
            Init();
        }

        private void OnLogoutButtonClicked()
        {
            SetInput(false);
            loginService.Logout(OnLogoutCompleted);
        }

        private void OnLogoutCompleted(bool success, string errorType, IAuthenticationData authenticationData)
        {
            SetInput(true);
            Init();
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
