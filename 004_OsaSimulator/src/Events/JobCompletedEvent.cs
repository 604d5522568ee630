using System;
using OsaSimulator.Core;
using OSARemotableTypes;

namespace OsaSimulator.Events
{
    /// <summary>
    /// Indicates a Job is completed in the implementation and informs 
    /// the ESS of the job execution results (status and reason).
    //
    /// Events result in notification to the ESS and appropriate changes to internal properties. 
    /// The result of the Job Completed event is to update the Job management properties to 
    /// indicate that the Job is no longer active.
    //
    /// The JobCompletedEvent has parameters of type: _JobResults_, 
    /// which is simply a union version of the various Job Results data structures. 
    /// </summary>
    public class JobCompletedEvent : Event
    {
        private E_MFP_JOB_TYPE jobType;
        private DETAILS_ON_JOB_COMPLETED_TYPE _details = new DETAILS_ON_JOB_COMPLETED_TYPE();

        /// <summary>
        /// Constructor. It takes target job and job type as its parameter.
        /// The parameter {@link OSARemotableTypes.DETAILS_ON_JOB_COMPLETED_TYPE}
        /// is directly infered from Job, j.
        /// </summary>
        /// <param name="j">Subject job of the event</param>
        /// <param name="type">Type of the subject job</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when Job j is null.
        /// </exception>
        public JobCompletedEvent(Job j, E_MFP_JOB_TYPE type)
        {
            if (j == null)
            {
                throw new ArgumentNullException("j", Resource.ResourceManager["INVARGS"]);
            }

            _details.JobResults = j.Results;
            jobType = type;
        }

        /**
         * <prop>{@link OSARemotableTypes.DETAILS_ON_JOB_COMPLETED_TYPE}</prop>
         */
        public override DETAILS_ABSTRACT_BASE_TYPE Details
        {
            get
            {
                return _details;
            }
        }

        /**
         * <prop>{@link OSARemotableTypes.JOB_RESULTS_BASE_TYPE#mfpjobid}</prop>
         */
        public override OSA_JOB_ID_TYPE JobId
        {
            get
            {
                switch (jobType)
                {
                    case E_MFP_JOB_TYPE.COPY:
                        return (OSA_JOB_ID_TYPE)((JOB_RESULTS_COPY_TYPE)_details.JobResults).mfpjobid.Item;

                    case E_MFP_JOB_TYPE.PRINT:
                        return (OSA_JOB_ID_TYPE)((JOB_RESULTS_PRINT_TYPE)_details.JobResults).mfpjobid.Item;

                    case E_MFP_JOB_TYPE.SCAN:
                        return (OSA_JOB_ID_TYPE)((JOB_RESULTS_SCAN_TYPE)_details.JobResults).mfpjobid.Item;

                    case E_MFP_JOB_TYPE.DOCFILING:
                        return (OSA_JOB_ID_TYPE)((JOB_RESULTS_DOCFILING_TYPE)_details.JobResults).mfpjobid.Item;
                    default:
                        return null;
                }
            }
        }

        /**
         * @return {@link OSARemotableTypes.E_EVENT_ID_TYPE#ON_JOB_COMPLETED}
         */
        public override E_EVENT_ID_TYPE Type
        {
            get { return E_EVENT_ID_TYPE.ON_JOB_COMPLETED; }
        }
    }
}
