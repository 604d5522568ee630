using System;
using OsaSimulator.Core;
using OSARemotableTypes;

namespace OsaSimulator.Events
{
    class OnFileTransferred: Event
    {
        private DETAILS_ON_FILE_TRANSFERRED_TYPE _details = new DETAILS_ON_FILE_TRANSFERRED_TYPE();

        /// <summary>
        /// Constructor. It takes target job and job type as its parameter.
        /// The parameter {@link OSARemotableTypes.DETAILS_ON_FILE_TRANSFERRED_TYPE}
        /// is directly infered from Job, job.
        /// </summary>
        /// <param name="job">Subject job of the event</param>
        /// <param name="pageCount">Number of pages</param>
        /// <param name="fileName">Name of file</param>
        /// <param name="result">Result of file transfer</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when Job j is null.
        /// </exception>
        public OnFileTransferred(Job job, string pageCount, string fileName, bool result)
        {
            if (job == null)
            {
                throw new ArgumentNullException("job", Resource.ResourceManager["INVARGS"]);
            }

            _details.mfpjobid = new MFP_JOB_ID_TYPE();
            _details.mfpjobid.Item = job.JobId;
            _details.pagecount = pageCount;
            _details.filename = fileName;
            _details.result = result;
        }

        /**
         * @return {@link OSARemotableTypes.E_EVENT_ID_TYPE#ON_FILE_TRANSFERRED}
         */
        public override E_EVENT_ID_TYPE Type
        {
            get { return E_EVENT_ID_TYPE.ON_FILE_TRANSFERRED; }
        }

        /**
         * <prop>{@link OSARemotableTypes.DETAILS_ON_FILE_TRANSFERRED_TYPE}</prop>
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
    }
}
