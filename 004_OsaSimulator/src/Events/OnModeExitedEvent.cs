using System;
using OSARemotableTypes;

namespace OsaSimulator.Events
{
        /// <summary>
    /// Event to raise when a mode is exited.
    /// </summary>
    public class OnModeExitedEvent : Event
    {
        /**
         * <prop>{@link OSARemotableTypes.DETAILS_ON_MODE_EXITED_TYPE}</prop>
         */
        public override DETAILS_ABSTRACT_BASE_TYPE Details
        {
            get
            {
                return _details;
            }
        }

        private DETAILS_ON_MODE_EXITED_TYPE _details = new DETAILS_ON_MODE_EXITED_TYPE();

        /// <summary>
        /// The parameter {@link OSARemotableTypes.DETAILS_ON_MODE_EXITED_TYPE}
        /// is directly infered from the event.
        /// </summary>
        public OnModeExitedEvent()
        {
        }

        /**
         * @return {@link OSARemotableTypes.E_EVENT_ID_TYPE#ON_MODE_EXITED}
         */
        public override E_EVENT_ID_TYPE Type
        {
            get { return E_EVENT_ID_TYPE.ON_MODE_EXITED; }
        }
    }
}
