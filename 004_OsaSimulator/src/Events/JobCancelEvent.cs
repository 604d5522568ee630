using System;
using OsaSimulator.Core;
using OSARemotableTypes;

namespace OsaSimulator.Events
{
    /// <summary>
    /// Event to raise when an operation cancels a Job.
    /// </summary>
    public class JobCancelEvent : Event
    {
        private DETAILS_ON_JOB_CANCEL_TYPE _details = new DETAILS_ON_JOB_CANCEL_TYPE();

        /// <summary>
        /// The parameter {@link OSARemotableTypes.DETAILS_ON_JOB_CANCEL_TYPE}
        /// is directly infered from the event.
        /// </summary>
        /// <param name="j">Subject job of the event</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when Job j is null.
        /// </exception>
        public JobCancelEvent(Job j)
        {
            if (j == null)
            {
                throw new ArgumentNullException("j", Resource.ResourceManager["INVARGS"]);
            }

            _details.JobId = j.JobId;
            
        }

        /**
         * <prop>{@link OSARemotableTypes.DETAILS_ON_JOB_CANCEL_TYPE}</prop>
         */
        public override DETAILS_ABSTRACT_BASE_TYPE Details
        {
            get
            {
                return _details;
            }
        }

        /**
         * Implement the Event.JobId in order to return the JOB ID
         */
        public override OSA_JOB_ID_TYPE JobId
        {
            get { return this._details.JobId; }
        }

        /**
         * @return {@link OSARemotableTypes.E_EVENT_ID_TYPE#ON_JOB_CANCEL}
         */
        public override E_EVENT_ID_TYPE Type
        {
            get { return E_EVENT_ID_TYPE.ON_JOB_CANCEL; }
        }
    }
}
