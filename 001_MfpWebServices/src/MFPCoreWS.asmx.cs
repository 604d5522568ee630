/*
 * Exposes the OSA core SOAP operations as an ASMX web service whose methods do no work of their
 * own. Each call is forwarded over .NET Remoting to an object hosted by a separate simulator
 * process. The constructor reads a port from the simulator's configuration file next to this site,
 * builds a tcp URI from it (or from a fixed default port), creates the remoting proxy, and passes
 * the same URI to the SOAP logger. Every web method wraps the Security field in a
 * SecurityHeaderSurrogate, calls the proxy method of the same name with its arguments and the ref
 * build-number attribute, and then inspects the returned object. A SoapExceptionSurrogate result
 * leads to a call to its Throw method; any other result is cast to the method's declared return
 * type, or ignored for void operations.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using OSARemotableTypes;
using Logging;

namespace MfpWebServices
{
    /// <summary>
    /// The binding name and namespace here, together with each method's SoapDocumentMethod
    /// attribute, define the WSDL contract: document/literal, wrapped parameters, and a SOAPAction
    /// of the form namespace/OperationName. XmlInclude lets the serializer emit
    /// RESOURCE_LIST_ABSTRACT_TYPE even though no method signature names it directly.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Services.WebServiceBindingAttribute(Name = "MFPCoreWSSoap", Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OSARemotableTypes.RESOURCE_LIST_ABSTRACT_TYPE))]

    public class MFPCoreWS : System.Web.Services.WebService
    {
        /// <summary>
        /// Assigned in the constructor's finally block, so it is set even when reading the config
        /// file fails; every web method calls through it.
        /// </summary>
        private OSARemotableTypes.IOsaCoreWs _wsProxy;

        /// <summary>
        /// Target of the SoapHeader("Security") attributes. ASP.NET fills it from the request's
        /// Security header only for methods that carry that attribute. Methods without the
        /// attribute still wrap this field, so they pass whatever value it currently holds.
        /// </summary>
        public OSARemotableTypes.SECURITY_SOAPHEADER_TYPE Security;

        /// <summary>
        /// ASP.NET creates a new ASMX service instance for each request, so this constructor,
        /// including the config file read, runs once per call.
        /// </summary>
        public MFPCoreWS()
        {
            // An empty string marks "no port found yet"; the finally block replaces it with the
            // default port.
            String sPort = "";

            try
            {
                //get port number from simulator config
                string fileName;

                // MapPath(".") resolves the current request's virtual directory to a physical
                // folder on disk.
                fileName = Server.MapPath(".");
                // Swaps the site folder name for the simulator's folder name, which assumes both
                // sites sit side by side. Replace changes every occurrence, so a path ending in
                // \MfpWebServices becomes \OsaSimulator, and a path containing the name twice has
                // both occurrences changed.
                fileName = fileName.Replace("MfpWebServices", "OsaSimulator");
                // Continuing the example, the result is ...\OsaSimulator\Simulator.config.
                fileName += @"\" + "Simulator.config";

                XmlDocument doc = new XmlDocument();
                // With no resolver set, DTDs and external entities referenced by the file are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.Load(fileName);
                // SelectSingleNode returns null if the element is missing. Reading InnerText on
                // null then throws NullReferenceException, which the general catch absorbs,
                // leaving sPort empty.
                XmlNode node = doc.SelectSingleNode("SimulatorConfig/RemotingPort");
                // InnerText is used as is, without trimming, so any whitespace around the number
                // ends up inside the URI.
                sPort = node.InnerText;
            }
            catch (System.IO.FileLoadException) { }
            catch (System.IO.IOException) { }
            catch (Exception) { }
            finally
            {
                // Arrives here with sPort still empty when the element is empty, the file is
                // missing, or any step above threw; all of these fall back to the default.
                if (sPort.Equals(""))
                {
                    // Default remoting port used when the config supplies none.
                    sPort = "32109";
                }
                string uri = "tcp://localhost:" + sPort + "/SimulatorWSInterop";

                // Activator.GetObject only builds a transparent proxy and attempts no connection.
                // An unreachable simulator therefore surfaces as a remoting exception inside a web
                // method, not here.
                _wsProxy = (IOsaCoreWs)System.Activator.GetObject(typeof(OSARemotableTypes.IOsaCoreWs), uri);

                // Initialize SoapLogger
                SoapLoggerInterface.InitializeWS(uri);
            }
        }

        /// <summary>
        /// SoapHeader("Security") binds the incoming header to the Security field before the body
        /// runs; the returned job ID is serialized as a JobId element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/CreateJob", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("JobId")]
        [System.Web.Services.WebMethod]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        [SoapLogger()]
        public OSARemotableTypes.OSA_JOB_ID_TYPE CreateJob([System.Xml.Serialization.XmlElementAttribute("job-type")] OSARemotableTypes.E_MFP_JOB_TYPE jobtype, [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)] string UISessionId, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            // The ref build-number value goes to the remote call, and whatever the simulator
            // leaves in it is echoed back as the response's generic attribute.
            object retValue = _wsProxy.CreateJob(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), jobtype, UISessionId, ref generic);
            // The remote side reports errors by returning a SoapExceptionSurrogate object in place
            // of the expected type. Its Throw method is called before the cast below is reached.
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
            // Casts the remote result to the job ID type carried in the SOAP response.
            return (OSARemotableTypes.OSA_JOB_ID_TYPE)retValue;
        }

        /// <summary>
        /// Has no SoapHeader attribute, so Security is not read from the request for this
        /// operation, yet a surrogate is still built from the field.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/CancelJob", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethod]
        [SoapLogger()]
        public void CancelJob(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            // For this void operation the remote result matters only as a possible error
            // surrogate.
            object retValue = _wsProxy.CancelJob(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), JobId, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
        }

        /// <summary>
        /// Like CancelJob, forwards only a job ID of the type CreateJob returns, plus the
        /// build-number attribute.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/ExecuteJob", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethod]
        [SoapLogger()]
        public void ExecuteJob(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            object retValue = _wsProxy.ExecuteJob(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), JobId, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
        }

        /// <summary>
        /// Same forwarding pattern as ExecuteJob, with no header binding and no return value.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/CloseJob", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethod]
        [SoapLogger()]
        public void CloseJob(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            object retValue = _wsProxy.CloseJob(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), JobId, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
        }

        /// <summary>
        /// Same shape as CloseJob: job ID in, nothing returned, failure reported only through the
        /// surrogate check.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/NotifyReadEnd", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethod]
        [SoapLogger()]
        public void NotifyReadEnd(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            object retValue = _wsProxy.NotifyReadEnd(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), JobId, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
        }

        /// <summary>
        /// Forwards the event type, sink access point and boolean action to the simulator
        /// unchanged; this method neither validates nor interprets them.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/Subscribe", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethod]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        [SoapLogger()]
        public void Subscribe(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlElementAttribute("event-type")] OSARemotableTypes.E_EVENT_ID_TYPE eventtype, OSARemotableTypes.ACCESS_POINT_TYPE sinkURL, bool action, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            object retValue = _wsProxy.Subscribe(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), JobId, eventtype, sinkURL, action, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
        }

        /// <summary>
        /// Both documents are marked nullable in the schema, so either one may arrive as null and
        /// is forwarded as null.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/EnableDevice", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethod]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        [SoapLogger()]
        public void EnableDevice([System.Xml.Serialization.XmlElementAttribute("xml-doc-acl", IsNullable = true)] OSARemotableTypes.ACL_DOC_TYPE xmldocacl, [System.Xml.Serialization.XmlElementAttribute("xml-doc-limits", IsNullable = true)] OSARemotableTypes.LIMITS_DOC_TYPE xmldoclimits, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            object retValue = _wsProxy.EnableDevice(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), xmldocacl, xmldoclimits, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
        }

        /// <summary>
        /// The result is cast to XML_DOC_DSC_TYPE and written back as the xml-doc-out element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetJobSettableElements", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("xml-doc-out")]
        [System.Web.Services.WebMethod]
        [SoapLogger()]
        public OSARemotableTypes.XML_DOC_DSC_TYPE GetJobSettableElements(OSARemotableTypes.ARG_SETTABLE_TYPE arg, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            object retValue = _wsProxy.GetJobSettableElements(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), arg, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
            return (OSARemotableTypes.XML_DOC_DSC_TYPE)retValue;
        }

        /// <summary>
        /// XmlArray and XmlArrayItem wrap the returned array in a counters element with one counter
        /// child per entry.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetTotalCounters", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("counters")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("counter", IsNullable = false)]
        [System.Web.Services.WebMethod]
        [SoapLogger()]
        public OSARemotableTypes.COUNTER_TYPE[] GetTotalCounters([System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            // Besides the security surrogate, the build number is the only input sent to the
            // simulator.
            object retValue = _wsProxy.GetTotalCounters(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
            return (OSARemotableTypes.COUNTER_TYPE[])retValue;
        }

        /// <summary>
        /// Forwards the config-data document for the job. Nothing is returned, so success shows
        /// only as the absence of a SOAP fault.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/SetJobElements", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethod]
        [SoapLogger()]
        public void SetJobElements(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlElementAttribute("config-data")] OSARemotableTypes.XML_DOC_SET_TYPE configdata, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            object retValue = _wsProxy.SetJobElements(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), JobId, configdata, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
        }

        /// <summary>
        /// The result is cast to JOB_STATUS_TYPE and serialized as the job-status element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetJobStatus", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("job-status")]
        [System.Web.Services.WebMethod]
        [SoapLogger()]
        public OSARemotableTypes.JOB_STATUS_TYPE GetJobStatus(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            object retValue = _wsProxy.GetJobStatus(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), JobId, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
            return (OSARemotableTypes.JOB_STATUS_TYPE)retValue;
        }

        /// <summary>
        /// Both out booleans map to more-results, but moreresultsSpecified carries XmlIgnore.
        /// Following the XmlSerializer ...Specified convention, it stays out of the XML and instead
        /// controls whether more-results is written.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetJobResults", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("executed-jobs")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("JobResults", IsNullable = false)]
        [System.Web.Services.WebMethod]
        [SoapLogger()]
        public OSARemotableTypes.JOB_RESULTS_ABSTRACT_TYPE[] GetJobResults(OSARemotableTypes.GETJOBRESULTS_ARG1_TYPE arg, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic, [System.Xml.Serialization.XmlElementAttribute("more-results")] out bool moreresults, [System.Xml.Serialization.XmlElementAttribute("more-results")] [System.Xml.Serialization.XmlIgnoreAttribute()] out bool moreresultsSpecified)
        {
            // The out values are assigned by the remote call itself, so they already hold values
            // when the error check runs.
            object retValue = _wsProxy.GetJobResults(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), arg, ref generic, out moreresults, out moreresultsSpecified);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
            // The array is written as executed-jobs with one JobResults child per element.
            return (OSARemotableTypes.JOB_RESULTS_ABSTRACT_TYPE[])retValue;
        }

        /// <summary>
        /// Binds the Security header, then forwards the UI session ID and the screen-addr value to
        /// the simulator.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/ShowScreen", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethod]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        [SoapLogger()]
        public void ShowScreen(string UISessionId, [System.Xml.Serialization.XmlElementAttribute("screen-addr")] OSARemotableTypes.SHOWSCREEN_TYPE screenaddr, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            object retValue = _wsProxy.ShowScreen(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), UISessionId, screenaddr, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
        }

        /// <summary>
        /// The three out strings become attributes on the response element. product-family is
        /// declared as positiveInteger in the schema even though it is held here as a string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetLoginUser", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("user-info")]
        [System.Web.Services.WebMethod]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        [SoapLogger()]
        public OSARemotableTypes.USERINFO_TYPE GetLoginUser(OSARemotableTypes.GETLOGINUSER_ARG_TYPE arg, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic, [System.Xml.Serialization.XmlAttributeAttribute("product-family", DataType = "positiveInteger")] out string productfamily, [System.Xml.Serialization.XmlAttributeAttribute("product-version")] out string productversion, [System.Xml.Serialization.XmlAttributeAttribute("operation-version")] out string operationversion)
        {
            // The product and version strings are filled by the simulator in the same call that
            // returns the user information.
            object retValue = _wsProxy.GetLoginUser(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), arg, ref generic, out productfamily, out productversion, out operationversion);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
            return (OSARemotableTypes.USERINFO_TYPE)retValue;
        }

        /// <summary>
        /// The Credentials result element is nullable, so a null return is written as a nil
        /// element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/ReserveJob", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Credentials", IsNullable = true)]
        [System.Web.Services.WebMethod]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        [SoapLogger()]
        public OSARemotableTypes.CREDENTIALS_TYPE ReserveJob([System.Xml.Serialization.XmlElementAttribute("job-type")] OSARemotableTypes.E_MFP_JOB_TYPE jobtype, [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)] string UISessionId, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            object retValue = _wsProxy.ReserveJob(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), jobtype, UISessionId, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
            // The simulator may return a CredentialTypeSurrogate instead of CREDENTIALS_TYPE;
            // ConstructCredentialType builds the serializable credentials from it.
            if (retValue is OSARemotableTypes.CredentialTypeSurrogate)
            {
                return ((OSARemotableTypes.CredentialTypeSurrogate)retValue).ConstructCredentialType();
            }
            // Any other result is cast directly; a null result passes through the cast and is
            // written as nil.
            return (OSARemotableTypes.CREDENTIALS_TYPE)retValue;
        }

        /// <summary>
        /// The three out parameters carry device-setting, configuration and the screens array (one
        /// screen element per entry) alongside the device-info return value.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetDeviceSettings", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("device-info")]
        [System.Web.Services.WebMethod]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        [SoapLogger()]
        public OSARemotableTypes.DEVICE_INFO_TYPE GetDeviceSettings([System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic, [System.Xml.Serialization.XmlElementAttribute("device-setting")] out OSARemotableTypes.DEVICE_SETTING_TYPE devicesetting, out OSARemotableTypes.CONFIGURATION_TYPE configuration, [System.Xml.Serialization.XmlArrayItemAttribute("screen", IsNullable = false)] out OSARemotableTypes.SCREEN_INFO_TYPE[] screens)
        {
            // All three out values are assigned by the remote call before the error check,
            // matching the pattern of the other methods with out parameters.
            object retValue = _wsProxy.GetDeviceSettings(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), ref generic, out devicesetting, out configuration, out screens);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
            return (OSARemotableTypes.DEVICE_INFO_TYPE)retValue;
        }

        /// <summary>
        /// Has no SoapHeader attribute; the property array is serialized as repeated property
        /// elements placed directly in the request, without a wrapper element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/SetDeviceContext", RequestNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace = "urn:schemas-sc-jp:mfp:osa-1-1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethod]
        [SoapLogger()]
        public void SetDeviceContext([System.Xml.Serialization.XmlElementAttribute(IsNullable = true)] string UISessionId, [System.Xml.Serialization.XmlElementAttribute("property")] OSARemotableTypes.PROPERTY_TYPE[] property, [System.Xml.Serialization.XmlAttributeAttribute()] ref OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE generic)
        {
            // The UI session ID may be null, as its nullable element mapping allows, and is
            // forwarded unchanged with the properties.
            object retValue = _wsProxy.SetDeviceContext(new OSARemotableTypes.SecurityHeaderSurrogate(this.Security), UISessionId, property, ref generic);
            if (retValue is OSARemotableTypes.SoapExceptionSurrogate)
            {
                ((OSARemotableTypes.SoapExceptionSurrogate)retValue).Throw();
            }
        }
    }
}
