/*
 * Returns the settable-element description for a scan or print job. The job type is taken either
 * directly from the argument or from a job id inside it, and is then checked against the model and
 * the application-compatibility setting. The matching XML description is then loaded, and the
 * device's serial number and uuid are written both into its deviceinfo and into the metadata
 * entries with matching sysnames.
 */
using System.Xml.Serialization;
using System.IO;
using OSARemotableTypes;
using OsaSimulator.Utility;
using OsaSimulator.Core;
using log4net;
using System.Reflection;
using System.Web.Services.Protocols;

namespace OsaSimulator.WS
{
    /// <summary>
    /// This class contains the logic for the operation GetJobSettableElementsOperation
    /// </summary>
    public class GetJobSettableElementsOperation : Operation
    {
        private ARG_SETTABLE_TYPE _arg;
        
        public GetJobSettableElementsOperation(SecurityHeaderSurrogate sec, ARG_SETTABLE_TYPE arg, WSDL_BUILD_NUMBER_TYPE generic):
            base(sec, generic)
        {
            _arg = arg;
        }

        public override object Execute_Impl()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("GetJobSettableElementsOperation::Execute_Impl() Begin");
            }
            E_MFP_JOB_TYPE _jobtype;

            // The argument can carry either a bare job type, which is checked by ValidateJobType,
            // or a job id, whose job type is used without that check. Any other content is
            // rejected with ARGSNOTVALID and INVARGS.
            if (_arg.Item is E_MFP_JOB_TYPE)
            {
                ValidateJobType((E_MFP_JOB_TYPE)_arg.Item);
                _jobtype = ((E_MFP_JOB_TYPE)_arg.Item);
            }
            else if (_arg.Item is OSA_JOB_ID_TYPE)
            {
                _jobtype = ((OSA_JOB_ID_TYPE)_arg.Item).jobtype;
            }
            else
            {
                string exceptionMessage = Resource.ResourceManager.FormatMessage("ARGSNOTVALID", new object[] { "" });
                throw new OsaException(exceptionMessage, SoapException.ClientFaultCode, Resource.ResourceManager.FormatMessage("INVARGS", new object[] { "" }));
            }

            // False here means the request is rejected. Scan is rejected on
            // printer models and print on OSA20 models, both only when application compatibility
            // is off; any other job type (from a job id) is always rejected.
            bool isOperationAllowed = true;
            switch (_jobtype)
            {
                case E_MFP_JOB_TYPE.SCAN:
                    if (!Device.ControlPanel.EnableApplicationCompatibility && Device.OSAPrinterModel())
                        isOperationAllowed = false;
                    break;
                case E_MFP_JOB_TYPE.PRINT:
                    if (!Device.ControlPanel.EnableApplicationCompatibility && Device.OSA20Model())
                        isOperationAllowed = false;
                    break;
                default:
                    isOperationAllowed = false;
                    break;
            }
            if (isOperationAllowed == false)
            {
                throw new OsaException(Resource.ResourceManager.FormatMessage("OPERATIONNOTSUPPORT", new object[] { "" }),
                        SoapException.ClientFaultCode, "");
            }

            XML_DOC_DSC_TYPE job_settable;
            // Only scan and print reach this call, because other job types fault above, in
            // ValidateJobType or in the default branch.
            job_settable = GetSettableElementsFromFile(_jobtype);

            // Fill Meta data in settable element.
            job_settable.deviceinfo.serialnumber = Device.DeviceInfo.serialnumber;
            job_settable.deviceinfo.uuid = Device.DeviceInfo.uuid;

            // Only entries whose sysname is exactly device-uuid or serial-number receive the
            // values just copied into deviceinfo; all other metadata keeps the values from the
            // file.
            for (int cntr = 0; cntr < job_settable.metadata.Length; cntr++)
            {
                METAELEMENT_DSC_TYPE meta = (METAELEMENT_DSC_TYPE)job_settable.metadata.GetValue(cntr);
                if ("device-uuid" == meta.sysname)
                {
                    meta.Value = job_settable.deviceinfo.uuid;
                }

                if ("serial-number" == meta.sysname)
                {
                    meta.Value = job_settable.deviceinfo.serialnumber;
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("GetJobSettableElementsOperation::Execute_Impl() End");
            }
            return job_settable;            
        }

        /// <summary>
        /// Selects the description file by job type. With application compatibility on, a fixed
        /// VirtualModel file under AppDir\data is read; otherwise the model-specific data path from
        /// Utils.GetDataItemPath is used.
        /// </summary>
        internal static XML_DOC_DSC_TYPE GetSettableElementsFromFile(E_MFP_JOB_TYPE jobType)
        {
            XmlSerializer xmlserializerobject = new XmlSerializer(typeof(XML_DOC_DSC_TYPE));
            TextReader reader = null;
            // Only SCAN and PRINT open a reader, so callers must pass one of those two; any other
            // type reaches Deserialize with a null reader.
            switch (jobType)
            {
                case E_MFP_JOB_TYPE.SCAN:
                    if (Device.ControlPanel.EnableApplicationCompatibility)
                        reader = new StreamReader(Utils.AppDir + "\\data" + @"\VirtualModel\xml_doc_dsc.xml");
                    else
                        reader = new StreamReader(Utils.GetDataItemPath(@"\xml_doc_dsc.xml"));
                    break;

                case E_MFP_JOB_TYPE.PRINT:
                    if (Device.ControlPanel.EnableApplicationCompatibility)
                        reader = new StreamReader(Utils.AppDir + "\\data" + @"\VirtualModel\xml_doc_dsc_print.xml");
                    else
                        reader = new StreamReader(Utils.GetDataItemPath(@"\xml_doc_dsc_print.xml"));
                    break;
            }

            XML_DOC_DSC_TYPE job_settable = (XML_DOC_DSC_TYPE)xmlserializerobject.Deserialize(reader);
            // The file is closed only after Deserialize returns; if it throws, the exception goes
            // to the caller and this line is not reached.
            reader.Close();
            return job_settable;
        }

        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
