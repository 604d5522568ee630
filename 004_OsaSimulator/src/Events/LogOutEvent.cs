using System;
using OSARemotableTypes;

namespace OsaSimulator.Events
{
    /// <summary>
    /// To be called when the user clicks on the Logout button in 
    // the application.
    /// </summary>
    /// <remarks>
    /// Events result in notification to the ESS and appropriate 
    /// changes to internal properties. 
    /// </remarks>
    public class LogOutEvent : Event
    {
        private DETAILS_ON_USER_LOGOUT_TYPE _details = new DETAILS_ON_USER_LOGOUT_TYPE();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LogOutEvent()
        {
            // Do nothing
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mainMode">MainMode configured to LogOutEvent</param>
        /// <param name="subMode">SubMode configured to LogOutEvent</param>
        /// <param name="appAddress">AppAddress configured to LogOutEvent</param>
        public LogOutEvent(string mainMode, string subMode, string appAddress)
        {
            _details.lastscreen = new SCREEN_INFO_TYPE();
            _details.lastscreen.mainmode = mainMode;
            _details.lastscreen.submode = subMode;
            if ("SHARP_OSA" == mainMode && subMode != null)
                _details.lastscreen.appaddress = appAddress;
            else
                _details.lastscreen.appaddress = null;
        }

        /**
         * <prop>{@link OSARemotableTypes.DETAILS_ON_USER_LOGOUT_TYPE}</prop>
         */
        public override DETAILS_ABSTRACT_BASE_TYPE Details
        {
            get
            {
                return _details;
            }
        }

        /**
         * @return {@link OSARemotableTypes.E_EVENT_ID_TYPE#ON_USER_LOGOUT}
         */
        public override E_EVENT_ID_TYPE Type
        {
            get { return E_EVENT_ID_TYPE.ON_USER_LOGOUT; }
        }

        /// <summary>
        /// Get a detail of the Event.
        /// </summary>
        public SCREEN_INFO_TYPE ScreenInfo
        {
            get
            {
                return _details.lastscreen;
            }
        }
    }
}
