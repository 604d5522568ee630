/*
 * Subscribes a sink URL to, or removes it from, a device event for a job through the device's
 * event manager. Execute_Impl first refuses event types that the request's build or the simulated
 * model does not allow. It then validates the job id where required, and finally calls Subscribe
 * or Desubscribe according to the action flag.
 */
using System;
using System.Web.Services.Protocols;
using System.Reflection;
using log4net;
using OsaSimulator.Core;
using OSARemotableTypes;

namespace OsaSimulator.WS
{
	/// <summary>
	/// SubscribeOperation
	/// </summary>
	public class SubscribeOperation : Operation
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private OSA_JOB_ID_TYPE _JobId;
        private E_EVENT_ID_TYPE _eventtype;
        private ACCESS_POINT_TYPE _sinkUrl;
        private bool _action;
        public SubscribeOperation(SecurityHeaderSurrogate sec, OSA_JOB_ID_TYPE JobId, E_EVENT_ID_TYPE eventtype, ACCESS_POINT_TYPE sinkURL, bool action, WSDL_BUILD_NUMBER_TYPE generic) 
            : base(sec, generic)
        {
            _JobId = JobId;
            _eventtype = eventtype;
            _sinkUrl = sinkURL;
            _action = action;
        }

        /// <summary>
        /// Returns null on success. Refusals surface as an OsaException carrying a client fault
        /// code.
        /// </summary>
        public override object Execute_Impl()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("SubscribeOperation::Execute_Impl() Begin");
            }
            if (E_EVENT_ID_TYPE.LONG_POLLING == _eventtype)
            {
                // Long polling is refused for build Item10019 in every case. It is also refused
                // for OSA 2.0 models unless application compatibility is enabled.
                if (WSDL_BUILD_NUMBER_TYPE.Item10019 == _generic)
                {
                    string Message = Resource.ResourceManager.FormatMessage("INVALIDVERSION", "");
                    throw new OsaException(Message, SoapException.ClientFaultCode,
                        Resource.ResourceManager.FormatMessage("VERSIONNOTSUPPORT", ""));
                }
                if (Device.OSA20Model() && !Device.ControlPanel.EnableApplicationCompatibility)
                {
                    string Message = Resource.ResourceManager.FormatMessage("ARGSNOTVALID", "");
                    throw new OsaException(Message, SoapException.ClientFaultCode,
                        Resource.ResourceManager.FormatMessage("INVARGS", ""));
                }
            }
			else if ((E_EVENT_ID_TYPE.MODEL_INFORMATION_CHANGE == _eventtype) && !Device.OSA32Model()
                && !Device.OSAModelSupportsPagesPerScan()&& !Device.ControlPanel.EnableApplicationCompatibility)
			{
				// Model-information-change events are refused unless the model is OSA 3.2,
				// supports pages per scan, or has application compatibility enabled.
				string Message = Resource.ResourceManager.FormatMessage("ARGSNOTVALID", "");
				throw new OsaException(Message, SoapException.ClientFaultCode, 
                    Resource.ResourceManager.FormatMessage("INVARGS", ""));
			}
            // Long-polling requests and requests with valid credentials skip the job id check. All
            // others must name a valid job.
            if (_eventtype != E_EVENT_ID_TYPE.LONG_POLLING && !EACredentialsAreValid )
            {
                ValidateJobId(_JobId);
            }
            // True adds the sink URL for this event and job; false removes it.
            if (_action)
            {
                Device.EventManager.Subscribe(_eventtype, _JobId, _sinkUrl.Value);
            }
            else
            {
                Device.EventManager.Desubscribe(_eventtype, _JobId, _sinkUrl.Value);
            }
            if (log.IsInfoEnabled)
            {
                log.Info("SubscribeOperation::Execute_Impl() End");
            }
            return null;
        }
	}
}
