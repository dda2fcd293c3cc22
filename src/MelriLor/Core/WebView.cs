/*
 * The game's side of a native web view: the platform view's messages, through WebViewEventsComponent,
 * end here and are raised as Loaded (whether the page loaded) and Closed.
 */
using System;

namespace MelriLor.Core
{
    public class WebView
    {
        public event Action<bool> Loaded;
        public event Action Closed;

        public void OnWebViewLoaded(bool success)
        {
            if (Loaded != null)
                Loaded(success);
        }

        public void OnWebViewClosed()
        {
            if (Closed != null)
                Closed();
        }
    }
}
