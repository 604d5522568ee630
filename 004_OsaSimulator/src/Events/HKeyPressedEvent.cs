/*
 * Wraps a pressed key id in an event: the constructor stores the key in a details object, and
 * Details and Type return that object and the fixed ON_HKEY_PRESSED id.
 */
using System;
using OsaSimulator.Core;
using OSARemotableTypes;

namespace OsaSimulator.Events
{
    /// <summary>
    /// H key is pressed
    /// </summary>
    public class HKeyPressedEvent : Event
    {
        /// <summary>
        /// Created with the event, so the constructor can assign keyid without allocating it first.
        /// </summary>
        private DETAILS_ON_HKEY_PRESSED_TYPE _details = new DETAILS_ON_HKEY_PRESSED_TYPE();

        public HKeyPressedEvent(E_MFP_KEY_ID_TYPE key)
        {
            _details.keyid = key;
        }

        /**
         * <prop>{@link OSARemotableTypes.DETAILS_ON_HKEY_PRESSED_TYPE}</prop>
         */
        public override DETAILS_ABSTRACT_BASE_TYPE Details
        {
            get
            {
                return _details;
            }
        }

        /**
         * @return {@link OSARemotableTypes.E_EVENT_ID_TYPE#ON_HKEY_PRESSED}
         */
        public override E_EVENT_ID_TYPE Type
        {
            get { return E_EVENT_ID_TYPE.ON_HKEY_PRESSED; }
        }
    }
}
