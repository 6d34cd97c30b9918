using UnityEngine;
using _Common.Extensions;

namespace _Common.Auth
{
    // Simple prefs driven session tracking
    // user auth session takes too long to resume, we need to know exactly when the app
    // quits so we can tell the auth manager to restore a session on bootstrap
    public class SessionManager
    {
        public SessionManager()
        {
        }
        
        /// <summary>
        /// Read at bootstrap to decide whether to restore a session; a key never written reads as
        /// false.
        /// </summary>
        public bool HasActiveSession
        {
            get
            {
                return PlayerPrefsExtensions.GetBool("toyboxSessionActive");
            }
        }
        
        public void SetSessionActive(bool isActive)
        {
            // Written through PlayerPrefs, so the value survives an app restart.
            PlayerPrefsExtensions.SetBool("toyboxSessionActive", isActive);
        }
    }
}
