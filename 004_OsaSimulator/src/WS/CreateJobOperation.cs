/*
 * Creates a new scan or print job and returns its job ID. Execute_Impl checks the job type and,
 * unless compatibility mode is on, rejects types that the configured device model does not offer.
 * It then checks the UI session ID. A print job without a valid session can still be created if
 * the caller's security header matches a stored reserve-job credential; that credential is
 * consumed and attached to the job. The new job is marked READY both on the UI and in its own
 * status.
 */
using System.Reflection;
using System.Web.Services.Protocols;
using log4net;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.Events;
using OsaSimulator.UI;

namespace OsaSimulator.WS 
{
	public class CreateJobOperation : Operation
	{
		#region Instance Variables
		
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); 
  
		private E_MFP_JOB_TYPE _jobtype;
		private string _UISessionId;
		/// <summary>
		/// Set only by ValidateReserveJobCredential when a stored credential matches, and read
		/// right after that call succeeds.
		/// </summary>
		private CREDENTIALS_TYPE _matchedReserveCredential;

		#endregion

		#region Constructors

		public CreateJobOperation( SecurityHeaderSurrogate sec,	E_MFP_JOB_TYPE jobType, string uiSessionId, 
							       WSDL_BUILD_NUMBER_TYPE generic ) : base(sec,generic)
		{
			_sec = sec;
			_jobtype = jobType;
			_UISessionId = uiSessionId;
			_generic = generic;
		}

		#endregion
	
		#region Public Method & Properties
  
		public override object Execute_Impl()
		{
			if( log.IsInfoEnabled )
				log.Info("CreateJobOperation:: Execute_Impl() Begin ");

				// Only SCAN and PRINT pass; COPY and DOCFILING get an unsupported fault, and other
				// values get an invalid-argument fault.
				ValidateJobType(_jobtype);

                if (!Device.ControlPanel.EnableApplicationCompatibility)
                {
                    // NOTE: Versions of the OSA 1.0 SDK prior to Lerna did not report having MFP_JOB_PRINT_OR_SCAN capabilities.
                    // To get any FW application developed with OSA 1.0 SDK prior to Lerna running against the OSA simulator with a 2.0 or print model configured,
                    // check the new application compatibility flag on the Control Panel to avoid this error.  The flag simulates the behavior of pre-Lerna 
                    // SDK releases.
                    if (Device.OSA20Model() && (E_MFP_JOB_TYPE.PRINT == _jobtype))
                    {
                        throw new OsaException
                        (Resource.ResourceManager.FormatMessage("OPERATIONNOTSUPPORT", ""), SoapException.ClientFaultCode, "");
                    }
                    if (Device.OSAPrinterModel() && (E_MFP_JOB_TYPE.SCAN == _jobtype))
                    {
                        throw new OsaException
                        (Resource.ResourceManager.FormatMessage("OPERATIONNOTSUPPORT", ""), SoapException.ClientFaultCode, "");
                    }
                }

                // Stays null when the UI session ID is valid, so only print jobs created through
                // the reserve-credential path carry credentials.
                CREDENTIALS_TYPE reserveCredentials = null;
			    try
			    {

				    ValidateUISessionId(_UISessionId);
			    }
			    catch( OsaException oe )
			    {
				    if( log.IsErrorEnabled )				
					    log.Error(oe.Message, oe);
                    // Non-print jobs require a valid UI session, so the original fault is rethrown
                    // unchanged.
                    if (E_MFP_JOB_TYPE.PRINT != _jobtype)
                    {
                        throw;
                    }
                    else if (!ValidateReserveJobCredential())
				    {
					    throw new OsaException( Resource.ResourceManager.FormatMessage("RESERVECREDMISSING", ""), SoapException.ClientFaultCode, "" );
				    }
				    reserveCredentials = _matchedReserveCredential;
			    }

			    // Reserve credentials are attached only if the job manager returns a PrintJob for
			    // this type.
			    Job job = Device.JobManager.CreateJob(_jobtype);
				if (job is PrintJob)
				{
                    ((PrintJob)job).ReserveCredentials = reserveCredentials;
				}
			    UIProxy.JobStatus = "READY";
			    job.Status = E_JOB_STATUS_TYPE.READY;
			if( log.IsInfoEnabled )
				log.Info("CreateJobOperation:: Execute_Impl() End ");

			return job.JobId;
		}

		#endregion

        #region Private Methods

        /// <summary>
        /// Builds a credential from the security header's account ID and password, with the
        /// password held as a single 'password' element. It then searches
        /// Device.ReserveJobCredentials in order for an entry with the same account ID and the same
        /// name and text in its first metadata element. Returns false without searching when the
        /// account ID is null.
        /// </summary>
        private bool ValidateReserveJobCredential()
        {
            if (log.IsInfoEnabled)
                log.Info("CreateJobOperation:: ValidateReserveJobCredential() Begin ");
            bool matchFound = false;
            if (_sec.AccountId != null)
            {
                //Get Credentials to create the job
                CREDENTIALS_TYPE creds = new CREDENTIALS_TYPE();
                creds.accountid = _sec.AccountId;

                creds.metadata = new OPAQUE_DATA_TYPE();

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                System.Xml.XmlElement passwordNode = doc.CreateElement("password");
                passwordNode.InnerText = _sec.Password;
    
                creds.metadata.Any = new System.Xml.XmlElement[1];
                creds.metadata.Any[0] = passwordNode;
                // Each stored entry is expected to carry at least one metadata element, since its
                // first element is read without a check.
                for (int i = 0; i < Device.ReserveJobCredentials.Count; i++)
                {
                    CREDENTIALS_TYPE cred = (CREDENTIALS_TYPE)Device.ReserveJobCredentials[i];
                    if (cred.accountid == creds.accountid &&
                        cred.metadata.Any[0].Name == creds.metadata.Any[0].Name &&
                        cred.metadata.Any[0].InnerText == creds.metadata.Any[0].InnerText)
                    {
                        _matchedReserveCredential = cred;
                        // The first match is removed from the shared list, so each reserve
                        // credential serves one job only; the loop breaks right after, so the
                        // shifted indices are never visited.
                        Device.ReserveJobCredentials.RemoveAt(i);
                        matchFound = true;
                        break;
                    }

                }

            }
            if (log.IsInfoEnabled)
                log.Info("CreateJobOperation:: ValidateReserveJobCredential() End ");
            return matchFound;

        }
        #endregion
    }
}
