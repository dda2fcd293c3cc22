/*
 * Re-raises Unity's OnApplicationPause as a static event; add and remove go through Instance, so
 * handlers are stored on the singleton's private event.
 */
using System;
using UnityEngine;

namespace MelriLor.Core
{
    internal class Application : SingletonBehaviour<Application>
    {
        #region Application Events

        public static event Action<bool> ApplicationPaused
        {
            add { Instance.m_applicationPaused += value; }
            remove { Instance.m_applicationPaused -= value; }
        }
        private event Action<bool> m_applicationPaused;

        #endregion
        #region Unity Functions

        /// <summary>
        /// Unity passes true when the app pauses and false when it resumes.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if (m_applicationPaused != null)
                m_applicationPaused(paused);
        }
        #endregion        
    }
}
