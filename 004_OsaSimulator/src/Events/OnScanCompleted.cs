using System;
using OsaSimulator.Core;
using OSARemotableTypes;

namespace OsaSimulator.Events
{
    /// <summary>
    /// OnScanCompleted event returns the page count and the
    /// original source (feeder/flatbed) of the scan.
    /// </summary>
    public class OnScanCompleted : Event
    {
        /**
         * <prop>{@link OSARemotableTypes.DETAILS_ON_SCAN_COMPLETED_TYPE}</prop>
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
            get { return (OSA_JOB_ID_TYPE)this._details.mfpjobid.Item; }
        }

        private DETAILS_ON_SCAN_COMPLETED_TYPE _details = new DETAILS_ON_SCAN_COMPLETED_TYPE();

        /// <summary>
        /// Constructor.
        /// It takes target job and its parameter.
        /// The parameter {@link OSARemotableTypes.DETAILS_ON_SCAN_COMPLETED_TYPE}
        /// is directly infered from Job, job.
        /// </summary>
        /// <param name="job">Subject job of the event</param>
        /// <param name="page">Page Count = numberOfScannedPages</param>
        /// <param name="origSource">to populate parameter originalsource</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when Job j is null.
        /// </exception>
        public OnScanCompleted(Job job, string page, string origSource)
        {
            if (job == null)
            {
                throw new ArgumentNullException("job", Resource.ResourceManager["INVARGS"]);
            }
            _details.mfpjobid = new MFP_JOB_ID_TYPE();
            _details.mfpjobid.Item = job.JobId;
            _details.PageCount = page;
            /**
             * AUTO in GUI = FEEDER in eOSA Details Scan Completed
             */
            if (!string.IsNullOrEmpty(origSource) && origSource.Equals("AUTO", System.StringComparison.InvariantCultureIgnoreCase))
            {
                origSource = "FEEDER";
            }
            _details.originalsource = origSource;
        }

        /**
         * @return {@link OSARemotableTypes.E_EVENT_ID_TYPE#ON_SCAN_COMPLETED}
         */
        public override E_EVENT_ID_TYPE Type
        {
            get { return E_EVENT_ID_TYPE.ON_SCAN_COMPLETED; }
        }

    }
}
