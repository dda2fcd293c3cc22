/*
 * Wraps a native alert dialog. Each AlertView creates its own listener GameObject, named
 * AlertViewListener_ plus a running count, with an AlertViewEventsComponent that points back to
 * it. It then hands that name to the Android platform object. Button replies reach OnResponseCode
 * through that component and are raised as ButtonPressed.
 */
using System;
using UnityEngine;
using MelriLor.Core.Platform;
using MelriLor.Core;
using MelriLor.Core.Component;

namespace MelriLor.Core
{
    public class AlertView
    {
        #region Static Fields
        /// <summary>
        /// Only ever incremented, so every listener name within a run is distinct; the first view
        /// gets AlertViewListener_1.
        /// </summary>
        private static int s_alertViewCount = 0;
        #endregion
        
        #region Private Fields
        private IAlertViewPlatform m_alertView;

        private GameObject m_gameObject;
        private AlertViewEventsComponent m_component;
        #endregion

        public AlertView( GameObject parentObject )
        {
            ++s_alertViewCount;
            var alertName = "AlertViewListener_" + s_alertViewCount;

            m_gameObject = new GameObject(alertName);
            if (parentObject != null)
                m_gameObject.transform.SetParent(parentObject.transform, false);
            m_component = m_gameObject.AddComponent<AlertViewEventsComponent>();
            m_component.AlertView = this;

            m_alertView = new AlertViewPlatform_Android();
            m_alertView.Initialise(alertName);
        }

        /// <summary>
        /// Same as the one-button Show, except that it passes true as the last platform argument.
        /// </summary>
        public void ShowAlways( string title, string message, string button0 )
        {
            m_alertView.Show(title,message,button0,null,null,true);
        }

        public void Show( string title, string message, string button0 )
        {
            m_alertView.Show(title,message,button0,null,null,false);
        }
        
        public void Show( string title, string message, string button0, string button1 )
        {
            m_alertView.Show(title,message,button0,button1,null,false);
        }

        public void Show( string title, string message, string button0, string button1, string button2 )
        {
            m_alertView.Show(title,message,button0,button1,button2,false);
        }
        
        public bool IsVisible( )
        {
            return m_alertView.IsVisible();
        }

        public void Hide()
        {
            m_alertView.Hide();
        }

        /// <summary>
        /// Accepts indices 0 to 2, one per possible button. A code of 1 raises ButtonPressed(1),
        /// while 3 or -1 is only logged.
        /// </summary>
        public void OnResponseCode( int responseCode )
        {
            const int maxButtonCount = 3;
            if (responseCode >= 0 && responseCode < maxButtonCount)
            {
                if (ButtonPressed != null)
                    ButtonPressed(responseCode);
            }
            else
            {
                Log.Debug( "Unrecognised AlertView Response Code: " + responseCode );
            }
        }

        public event Action<int> ButtonPressed;
    }
}
