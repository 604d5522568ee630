using System;
using System.Security;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

using OSARemotableTypes;
using OsaSimulator.Core;

namespace OsaSimulator.Events
{
    /// <summary>
    /// Base class of the events notified by the simulator.
    /// </summary>
    public abstract class Event
    {
        /**
          * @return E_EVENT_ID_TYPE
          */
        public abstract E_EVENT_ID_TYPE Type
        {
            get;
        }
        /// <summary>
        /// Returns the details of event.
        /// </summary>
        public abstract DETAILS_ABSTRACT_BASE_TYPE Details
        {
            get;
        }

        public Event()
        {
        }

        /// <summary>
        /// Return the Job ID of the event if it has Job ID.
        /// Return null otherwise
        /// </summary>
        public virtual OSA_JOB_ID_TYPE JobId
        {
            get
            {
                return null;
            }
        }

    }
}
