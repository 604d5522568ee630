/*
 * Base session for the external authority service: Create picks the AR or MX subclass from the
 * configured device name, and the subclasses supply sign-in checks, job approval and the hello
 * message. When the feature is enabled at construction, the session stores the service account
 * name and password and subscribes to power-on. Each power-on then queues the hello on the thread
 * pool and, if authentication is on, shows the login screen. Dispose removes that subscription, so
 * a discarded session must be disposed or it keeps reacting to power-on.
 */
using System;
using System.Threading;

namespace OsaSimulator.Core
{
    using OSARemotableTypes;
    using OsaSimulator.UI;
    using OsaSimulator.Core;
    
    /// <summary>
    /// Collection of external authority functionality for Osa.
    /// </summary>
    public abstract class EaSession : IDisposable
    {
        #region Constant members
        /// <summary>
        /// sc_jp namespace
        /// </summary>
        protected const string OsaNamespaceUri = "urn:schemas-sc-jp:mfp:osa-1-1";
        #endregion

        protected ACL_DOC_TYPE _Acl;
        private bool authExEnabled;
        private CREDENTIALS_TYPE usercredentials = null;

        /// <summary>
        /// Authenticate user credentials
        /// </summary>
        /// <param name="cred">User credentials</param>
        /// <returns>True if authentication was successful, false if it failed</returns>
        public abstract bool AuthenticateUserCredentials(CREDENTIALS_TYPE cred);

        /// <summary>
        /// Sends a hello to the External Authentication host
        /// </summary>
        /// <param name="o">External authentication object</param>
        protected abstract void SendHello(object o);
        
        /// <summary>
        /// Authorizes a user job
        /// </summary>
        /// <param name="j">Specified job to authorize</param>
        /// <returns>True if job restrictions are honored, false if not</returns>
        public abstract bool AuthorizeJob(Job j);

        /// <summary>
        /// Factory method for the EaSession. Returns the proper session type (Mx, Ar) for our
        /// virtual machine based on the configured device name.
        /// </summary>
        /// <returns>Implementation for the current platform</returns>
        public static EaSession Create()
        {
            // Exact, case-sensitive match; any other name, including one that differs only in
            // case, yields the MX session.
            if(Device.SimulatorConfig.DeviceName == "AR2 Series")
            {
                return new ArEaSession();
            }
            else
            {
                return new MxEaSession();
            }
        }

        #region Constructor
        protected string _eaUserName = "";
        protected string _eaPassword = "";

        public EaSession()
        {
            // Enabled reads the live user config, so if the feature is off at construction no
            // handler is attached and the stored credentials stay unset, even if the feature is
            // turned on later.
            if (Enabled)
            {
                _eaUserName = "EA_USER_NAME_PLACEHOLDER";
                _eaPassword = "EA_PASSWORD_PLACEHOLDER";
                Device.UiProxy.OnPowerOn += new PowerOn(UiProxy_OnPowerOn);
                UIProxy.EAEnabled = true;
            }
        }
        #endregion

        public bool AuthenticateEACredentials(string accountid, string password)
        {
            // When disabled this returns false for every pair, so the unset credentials are never
            // compared.
            if (!Enabled)
                return false;

            // Both values must match exactly (ordinal, case-sensitive); a null argument simply
            // fails the comparison.
            if (accountid == _eaUserName && password == _eaPassword)
                return true;
            return false;
        }

        #region Properties
        public bool Enabled
        {
            get{return Device.UserConfig.ExternalAuthorityEnabled;}
        }
        
        public bool Authenticating
        {
            get { return Device.UserConfig.ExternalAuthorityAuthenticationEnabled; }
        }
        
        public bool AuthExEnabled
        {
            get { return authExEnabled; }
            set { authExEnabled = value; }
        }
        
        public CREDENTIALS_TYPE UserCredentials
        {
            get { return usercredentials; }
            set { usercredentials = value; }
        }
        #endregion

        /// <summary>
        /// PowerOn event handler
        /// </summary>
        void UiProxy_OnPowerOn()
        {
            // Re-checks the live setting, so a session built while enabled stays quiet on power-on
            // if the feature is later turned off.
            if (Device.UserConfig.ExternalAuthorityEnabled)
            {
                // SendHello runs on a pool thread with a null state object, so the login screen
                // below may appear before the hello finishes.
                ThreadPool.QueueUserWorkItem(new WaitCallback(SendHello));

                if (Authenticating)
                    UIProxy.ShowLoginScreen();
            }
        }


        #region IDisposable Members

        /// <summary>
        /// Dispose handler
        /// </summary>
        /// <param name="disposing">True if disposing all stuff</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Device.UiProxy.OnPowerOn -= new PowerOn(UiProxy_OnPowerOn);
        }

        /// <summary>
        /// Dispose handler
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
