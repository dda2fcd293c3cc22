/*
 * Listener components that receive Unity messages by method name and forward them to their
 * AlertView or WebView. The constants hold message names that match the private handler methods.
 * When no view is attached, a message is logged and then dropped.
 */
using UnityEngine;

namespace MelriLor.Core.Component
{
    public class AlertViewEventsComponent : MonoBehaviour
    {
        #region Constants
        internal const string AlertResponseMessage = "OnAlertResponse";
        #endregion

        #region Private Fields
        private AlertView m_alertView;
        #endregion

        #region Properties
        public AlertView AlertView { get { return m_alertView; } set { m_alertView = value; } }
        #endregion
        #region Unity Functions
        private void Start()
        {

        }

        private void OnWebViewLoaded()
        {

        }
        #endregion
        #region Message Respone Functions

        /// <summary>
        /// The response arrives as text, and int.Parse throws FormatException for non-numeric text.
        /// Only numeric button indices reach OnResponseCode, which then checks their range.
        /// </summary>
        private void OnAlertResponse(string response)
        {
            Log.Debug(AlertResponseMessage);
            var responseInt = int.Parse(response);

            if (m_alertView != null)
            {
                m_alertView.OnResponseCode(responseInt);
            }
        }
        #endregion

    }

    public class WebViewEventsComponent : MonoBehaviour
    {
        #region Constants

        internal const string WebViewLoadedMessage = "OnWebViewLoaded";
        internal const string WebViewErrorMessage = "OnWebViewError";
        internal const string WebViewClosedMessage = "OnWebViewClosed";

        #endregion
        
        #region Private Fields

        private WebView m_webView;

        #endregion

        #region Properties

        public WebView WebView { get { return m_webView; } set { m_webView = value; } }

        #endregion

        #region Unity Functions
        private void Start()
        {

        }
        #endregion

        #region Message Respone Functions

        private void OnWebViewLoaded()
        {
            Log.Debug(WebViewLoadedMessage);
            if (m_webView != null)
            {
                m_webView.OnWebViewLoaded(true);
            }
        }

        /// <summary>
        /// A load error is reported as a failed load through OnWebViewLoaded(false) rather than
        /// through a callback of its own; the error text is only logged.
        /// </summary>
        private void OnWebViewError(string errorMessage )
        {
            Log.Debug( "OnWebViewError:" + errorMessage );
            if ( m_webView != null )
            {
                m_webView.OnWebViewLoaded(false);
            }
        }

        private void OnWebViewClosed()
        {
            Log.Debug(WebViewClosedMessage);
            if (m_webView != null)
            {
                m_webView.OnWebViewClosed();
            }
        }

        #endregion

    }
}
