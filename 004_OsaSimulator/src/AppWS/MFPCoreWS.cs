/*
 * Client-side SOAP proxy for a document/literal web service. Each remote operation appears as a
 * blocking method plus a Begin/End pair for asynchronous use, and each of them passes its
 * arguments to the base protocol class, which serializes them into a wrapped request element,
 * posts it to Url and decodes the reply into an object array. The method then copies entries out
 * of that array by position: the return value first when the operation has one, then the ref and
 * out values in declaration order. Every operation sends a string attribute named generic and
 * replaces the caller's copy with the server's. The public Security field is state shared by all
 * calls on an instance, and only the operations that declare it as a SOAP header send it, so it
 * must be assigned before those are called.
 */
namespace OsaSimulator.AppWS {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.ToolboxItemAttribute(false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MFPCoreWSSoap", Namespace="urn:schemas-sc-jp:mfp:osa-1-1")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OSARemotableTypes.RESOURCE_LIST_ABSTRACT_TYPE))]
    public class MFPCoreWS : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public OSARemotableTypes.SECURITY_SOAPHEADER_TYPE Security;
        
        /// <remarks/>
        public MFPCoreWS() {
            // Sets only the default endpoint. The base class reads Url each time a request is
            // sent, so assigning Url before the first operation points the same instance at
            // another host without building a new proxy.
            this.Url = "http://localhost/MFPCoreWS/MFPCoreWS.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/Hello", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("set-extensions")]
        public OSARemotableTypes.MFP_EXTENSIONS_TYPE Hello([System.Xml.Serialization.XmlElementAttribute("device-info")] OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] OSARemotableTypes.CREDENTIALS_TYPE Credentials, [System.Xml.Serialization.XmlArrayItemAttribute("osa-reg-app", IsNullable=false)] [System.Xml.Serialization.XmlArrayAttribute("osa-reg-applications", IsNullable=true)] OSARemotableTypes.OSA_REG_APPLICATION_TYPE[] osaregapplications, [System.Xml.Serialization.XmlArrayItemAttribute("web-service", IsNullable=false)] [System.Xml.Serialization.XmlArrayAttribute("mfp-web-services", IsNullable=true)] OSARemotableTypes.MFP_WEBSERVICE_TYPE[] mfpwebservices, [System.Xml.Serialization.XmlElementAttribute("xml-doc-acl", IsNullable=true)] OSARemotableTypes.ACL_DOC_TYPE xmldocacl, [System.Xml.Serialization.XmlElementAttribute("xml-doc-limits", IsNullable=true)] OSARemotableTypes.LIMITS_DOC_TYPE xmldoclimits, [System.Xml.Serialization.XmlArrayItemAttribute("counter", IsNullable=false)] [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)] OSARemotableTypes.COUNTER_TYPE[] counters, OSARemotableTypes.MFP_EXTENSIONS_TYPE extensions, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic, [System.Xml.Serialization.XmlAttributeAttribute("product-family", DataType="positiveInteger")] string productfamily, [System.Xml.Serialization.XmlAttributeAttribute("product-version")] string productversion, [System.Xml.Serialization.XmlAttributeAttribute("operation-version")] string operationversion) {
            // The operation name string must match this method's own name, because the base class
            // looks up the serialization mapping (element names, attributes, headers) by that
            // name. The array order must match the parameter list, so a parameter that is added or
            // reordered has to be changed in both places. Arrays and documents whose attributes
            // set IsNullable go out as nil elements when null, while deviceinfo and extensions,
            // which lack that flag, are simply left out of the request when null.
            object[] results = this.Invoke("Hello", new object[] {
                        deviceinfo,
                        Credentials,
                        osaregapplications,
                        mfpwebservices,
                        xmldocacl,
                        xmldoclimits,
                        counters,
                        extensions,
                        generic,
                        productfamily,
                        productversion,
                        operationversion});
            // The reply array holds the returned extensions at index 0 and the server's generic
            // attribute at index 1. If Invoke throws, with a SOAP fault surfacing as SoapException
            // and a transport failure as WebException, this line never runs and the caller's
            // generic keeps the value it had before the call.
            generic = ((string)(results[1]));
            // Casts to the declared return type; index 0 is always the return slot for an
            // operation that has a return value.
            return ((OSARemotableTypes.MFP_EXTENSIONS_TYPE)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginHello(OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, OSARemotableTypes.CREDENTIALS_TYPE Credentials, OSARemotableTypes.OSA_REG_APPLICATION_TYPE[] osaregapplications, OSARemotableTypes.MFP_WEBSERVICE_TYPE[] mfpwebservices, OSARemotableTypes.ACL_DOC_TYPE xmldocacl, OSARemotableTypes.LIMITS_DOC_TYPE xmldoclimits, OSARemotableTypes.COUNTER_TYPE[] counters, OSARemotableTypes.MFP_EXTENSIONS_TYPE extensions, string generic, string productfamily, string productversion, string operationversion, System.AsyncCallback callback, object asyncState) {
            // Starts the same Hello request and returns at once. Here generic is passed by value,
            // so the server's updated copy is only available through EndHello. The base class
            // reuses the mapping of the synchronous Hello method, which is why this array must
            // list the arguments in exactly the same order.
            return this.BeginInvoke("Hello", new object[] {
                        deviceinfo,
                        Credentials,
                        osaregapplications,
                        mfpwebservices,
                        xmldocacl,
                        xmldoclimits,
                        counters,
                        extensions,
                        generic,
                        productfamily,
                        productversion,
                        operationversion}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.MFP_EXTENSIONS_TYPE EndHello(System.IAsyncResult asyncResult, out string generic) {
            // Waits for the call started by BeginHello if it has not finished yet, and rethrows
            // any fault or transport error that occurred. Call it once for each IAsyncResult that
            // BeginHello returns.
            object[] results = this.EndInvoke(asyncResult);
            // The positions are the same as in the synchronous form: extensions at 0 and generic
            // at 1.
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.MFP_EXTENSIONS_TYPE)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/CreateJob", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        [return: System.Xml.Serialization.XmlElementAttribute("JobId")]
        public OSARemotableTypes.OSA_JOB_ID_TYPE CreateJob([System.Xml.Serialization.XmlElementAttribute("job-type")] OSARemotableTypes.E_MFP_JOB_TYPE jobtype, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string UISessionId, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // CreateJob is one of only six operations here that are marked to send the Security
            // field as a SOAP header, so whatever Security holds at this moment travels with the
            // request. The job type and the UI session id become child elements and generic
            // becomes an attribute of the wrapper. A null UISessionId is sent as a nil element
            // because of its IsNullable flag.
            object[] results = this.Invoke("CreateJob", new object[] {
                        jobtype,
                        UISessionId,
                        generic});
            // Because this operation returns a value, generic sits at index 1, behind the job id
            // at index 0.
            generic = ((string)(results[1]));
            // The returned job id has the same type that the job-scoped operations below take as
            // their JobId argument.
            return ((OSARemotableTypes.OSA_JOB_ID_TYPE)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCreateJob(OSARemotableTypes.E_MFP_JOB_TYPE jobtype, string UISessionId, string generic, System.AsyncCallback callback, object asyncState) {
            // The Security header still applies to this asynchronous form, because the base class
            // finds the mapping by the name CreateJob and that mapping includes the header.
            // Security therefore has to be set before Begin is called, not before End.
            return this.BeginInvoke("CreateJob", new object[] {
                        jobtype,
                        UISessionId,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.OSA_JOB_ID_TYPE EndCreateJob(System.IAsyncResult asyncResult, out string generic) {
            // Finishes the call started by BeginCreateJob and rethrows any failure from it. The
            // index layout matches the synchronous form.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.OSA_JOB_ID_TYPE)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/CancelJob", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CancelJob(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // CancelJob sends no Security header, so changes to that field have no effect on this
            // request. The operation is void, so the reply array has no return slot.
            object[] results = this.Invoke("CancelJob", new object[] {
                        JobId,
                        generic});
            // The index is 0 rather than 1 because there is no return value: the echoed generic is
            // the only entry, and reading index 1 would throw IndexOutOfRangeException.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCancelJob(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, string generic, System.AsyncCallback callback, object asyncState) {
            // Starts CancelJob without blocking. generic is input only here, and the server's
            // value comes back through EndCancelJob.
            return this.BeginInvoke("CancelJob", new object[] {
                        JobId,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndCancelJob(System.IAsyncResult asyncResult, out string generic) {
            // A fault raised by the server for this call is rethrown here, not from
            // BeginCancelJob.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/ExecuteJob", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ExecuteJob(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // Sends only the job id and generic, with no header. The void layout of CancelJob
            // applies, so generic comes back at index 0.
            object[] results = this.Invoke("ExecuteJob", new object[] {
                        JobId,
                        generic});
            // As with every void operation in this class, generic is the only element of the reply
            // array.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginExecuteJob(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, string generic, System.AsyncCallback callback, object asyncState) {
            // The request order is JobId then generic, mirroring ExecuteJob's parameters, which
            // the base class uses to map each array slot to an element or an attribute.
            return this.BeginInvoke("ExecuteJob", new object[] {
                        JobId,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndExecuteJob(System.IAsyncResult asyncResult, out string generic) {
            // Completes the call started by BeginExecuteJob, rethrowing any failure it produced.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/CloseJob", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CloseJob(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // Same shape as CancelJob and ExecuteJob: the job id goes out as an element, generic
            // as a wrapper attribute, and no header is attached.
            object[] results = this.Invoke("CloseJob", new object[] {
                        JobId,
                        generic});
            // This is a void reply, so the single entry at index 0 is generic.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCloseJob(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, string generic, System.AsyncCallback callback, object asyncState) {
            // Returns immediately. The IAsyncResult it gives back must be passed to EndCloseJob to
            // collect the result or any error.
            return this.BeginInvoke("CloseJob", new object[] {
                        JobId,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndCloseJob(System.IAsyncResult asyncResult, out string generic) {
            // Blocks until the CloseJob call completes if it is still running.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/NotifyReadEnd", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void NotifyReadEnd(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // Sends the job id and generic and nothing else. Like the other job-id operations
            // apart from Subscribe, it carries no Security header.
            object[] results = this.Invoke("NotifyReadEnd", new object[] {
                        JobId,
                        generic});
            // Only generic comes back, at index 0.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginNotifyReadEnd(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, string generic, System.AsyncCallback callback, object asyncState) {
            // Asynchronous form with the same argument order as NotifyReadEnd; that order is what
            // the shared mapping expects.
            return this.BeginInvoke("NotifyReadEnd", new object[] {
                        JobId,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndNotifyReadEnd(System.IAsyncResult asyncResult, out string generic) {
            // Finishes the call and copies the echoed generic out of index 0.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/Subscribe", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        public void Subscribe(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlElementAttribute("event-type")] OSARemotableTypes.E_EVENT_ID_TYPE eventtype, OSARemotableTypes.ACCESS_POINT_TYPE sinkURL, bool action, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // Carries the Security header. The five values map in order to JobId, event-type,
            // sinkURL, action and the generic attribute. action is a bool, a value type, so it is
            // always written to the request; unlike a null reference element, it cannot be left
            // out.
            object[] results = this.Invoke("Subscribe", new object[] {
                        JobId,
                        eventtype,
                        sinkURL,
                        action,
                        generic});
            // Void operation, so generic is at index 0 even though five values were sent. Inputs
            // without ref or out never come back in the reply array.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSubscribe(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, OSARemotableTypes.E_EVENT_ID_TYPE eventtype, OSARemotableTypes.ACCESS_POINT_TYPE sinkURL, bool action, string generic, System.AsyncCallback callback, object asyncState) {
            // The header mapping found under the name Subscribe applies here too, so Security must
            // be set before this Begin call.
            return this.BeginInvoke("Subscribe", new object[] {
                        JobId,
                        eventtype,
                        sinkURL,
                        action,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndSubscribe(System.IAsyncResult asyncResult, out string generic) {
            // Completes the subscription call and rethrows any error it raised.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/Event", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Event([System.Xml.Serialization.XmlElementAttribute("event-data")] OSARemotableTypes.EVENT_DATA_TYPE eventdata, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic, [System.Xml.Serialization.XmlAttributeAttribute("product-family", DataType="positiveInteger")] string productfamily, [System.Xml.Serialization.XmlAttributeAttribute("product-version")] string productversion, [System.Xml.Serialization.XmlAttributeAttribute("operation-version")] string operationversion) {
            // Besides generic, three more strings go out as wrapper attributes: product-family,
            // which the schema declares as positiveInteger although it is held as a string,
            // product-version and operation-version. These three are inputs only, so a null value
            // is not written as an attribute and never returns in the reply.
            object[] results = this.Invoke("Event", new object[] {
                        eventdata,
                        generic,
                        productfamily,
                        productversion,
                        operationversion});
            // The reply array has a single entry, generic, because the three version attributes
            // are not ref or out.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginEvent(OSARemotableTypes.EVENT_DATA_TYPE eventdata, string generic, string productfamily, string productversion, string operationversion, System.AsyncCallback callback, object asyncState) {
            // Request order is eventdata, generic, then the three version attributes, exactly as
            // in Event.
            return this.BeginInvoke("Event", new object[] {
                        eventdata,
                        generic,
                        productfamily,
                        productversion,
                        operationversion}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndEvent(System.IAsyncResult asyncResult, out string generic) {
            // Finishes the Event call and yields only generic.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/Authenticate", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("xml-doc-acl")]
        public OSARemotableTypes.ACL_DOC_TYPE Authenticate([System.Xml.Serialization.XmlElementAttribute("user-info")] OSARemotableTypes.CREDENTIALS_TYPE userinfo, [System.Xml.Serialization.XmlElementAttribute("device-info")] OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic, [System.Xml.Serialization.XmlAttributeAttribute("product-family", DataType="positiveInteger")] string productfamily, [System.Xml.Serialization.XmlAttributeAttribute("product-version")] string productversion, [System.Xml.Serialization.XmlAttributeAttribute("operation-version")] string operationversion) {
            // No Security header is sent here; the credentials travel in the user-info element of
            // the body instead. Six values go out, but only the returned document and generic come
            // back.
            object[] results = this.Invoke("Authenticate", new object[] {
                        userinfo,
                        deviceinfo,
                        generic,
                        productfamily,
                        productversion,
                        operationversion});
            // generic is at index 1 behind the ACL document at index 0, and the version attributes
            // never appear in the reply array.
            generic = ((string)(results[1]));
            // The returned ACL document has the same type that Hello and EnableDevice accept as
            // their xml-doc-acl argument.
            return ((OSARemotableTypes.ACL_DOC_TYPE)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAuthenticate(OSARemotableTypes.CREDENTIALS_TYPE userinfo, OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, string generic, string productfamily, string productversion, string operationversion, System.AsyncCallback callback, object asyncState) {
            // Starts Authenticate asynchronously, with the same six values in the same order as
            // the blocking call.
            return this.BeginInvoke("Authenticate", new object[] {
                        userinfo,
                        deviceinfo,
                        generic,
                        productfamily,
                        productversion,
                        operationversion}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.ACL_DOC_TYPE EndAuthenticate(System.IAsyncResult asyncResult, out string generic) {
            // Blocks until Authenticate finishes; the reply layout is the same as in the
            // synchronous form.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.ACL_DOC_TYPE)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/Authorize", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("xml-doc-limits")]
        public OSARemotableTypes.LIMITS_DOC_TYPE Authorize([System.Xml.Serialization.XmlElementAttribute("mfp-job-id")] OSARemotableTypes.MFP_JOB_ID_TYPE mfpjobid, [System.Xml.Serialization.XmlElementAttribute("user-info")] OSARemotableTypes.CREDENTIALS_BASE_TYPE userinfo, [System.Xml.Serialization.XmlElementAttribute("device-info")] OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, [System.Xml.Serialization.XmlElementAttribute("job-settings")] OSARemotableTypes.JOBSETTINGS_TYPE jobsettings, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic, [System.Xml.Serialization.XmlAttributeAttribute("product-family", DataType="positiveInteger")] string productfamily, [System.Xml.Serialization.XmlAttributeAttribute("product-version")] string productversion, [System.Xml.Serialization.XmlAttributeAttribute("operation-version")] string operationversion) {
            // Authorize takes a CREDENTIALS_BASE_TYPE for user-info, whereas AuthorizeEx takes
            // CREDENTIALS_TYPE. Otherwise the two send the same eight values in the same order and
            // return the same limits document type.
            object[] results = this.Invoke("Authorize", new object[] {
                        mfpjobid,
                        userinfo,
                        deviceinfo,
                        jobsettings,
                        generic,
                        productfamily,
                        productversion,
                        operationversion});
            // Index 1 holds generic; index 0 holds the limits document.
            generic = ((string)(results[1]));
            // The limits document returned here has the same type that EnableDevice and Hello take
            // as xml-doc-limits.
            return ((OSARemotableTypes.LIMITS_DOC_TYPE)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAuthorize(OSARemotableTypes.MFP_JOB_ID_TYPE mfpjobid, OSARemotableTypes.CREDENTIALS_BASE_TYPE userinfo, OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, OSARemotableTypes.JOBSETTINGS_TYPE jobsettings, string generic, string productfamily, string productversion, string operationversion, System.AsyncCallback callback, object asyncState) {
            // The eight values must stay in this order, because slot positions, not names, decide
            // which element or attribute each one becomes.
            return this.BeginInvoke("Authorize", new object[] {
                        mfpjobid,
                        userinfo,
                        deviceinfo,
                        jobsettings,
                        generic,
                        productfamily,
                        productversion,
                        operationversion}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.LIMITS_DOC_TYPE EndAuthorize(System.IAsyncResult asyncResult, out string generic) {
            // Completes the Authorize call and unpacks generic and the limits document at the same
            // indices as the blocking form.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.LIMITS_DOC_TYPE)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/AuthorizeEx", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("xml-doc-limits")]
        public OSARemotableTypes.LIMITS_DOC_TYPE AuthorizeEx([System.Xml.Serialization.XmlElementAttribute("mfp-job-id")] OSARemotableTypes.MFP_JOB_ID_TYPE mfpjobid, [System.Xml.Serialization.XmlElementAttribute("user-info")] OSARemotableTypes.CREDENTIALS_TYPE userinfo, [System.Xml.Serialization.XmlElementAttribute("device-info")] OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, [System.Xml.Serialization.XmlElementAttribute("job-settings")] OSARemotableTypes.JOBSETTINGS_TYPE jobsettings, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic, [System.Xml.Serialization.XmlAttributeAttribute("product-family", DataType="positiveInteger")] string productfamily, [System.Xml.Serialization.XmlAttributeAttribute("product-version")] string productversion, [System.Xml.Serialization.XmlAttributeAttribute("operation-version")] string operationversion) {
            // Identical to Authorize apart from the user-info type and the operation name, which
            // also sets a distinct SOAP action for the request.
            object[] results = this.Invoke("AuthorizeEx", new object[] {
                        mfpjobid,
                        userinfo,
                        deviceinfo,
                        jobsettings,
                        generic,
                        productfamily,
                        productversion,
                        operationversion});
            // The reply layout is the same as Authorize: limits at 0, generic at 1.
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.LIMITS_DOC_TYPE)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAuthorizeEx(OSARemotableTypes.MFP_JOB_ID_TYPE mfpjobid, OSARemotableTypes.CREDENTIALS_TYPE userinfo, OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, OSARemotableTypes.JOBSETTINGS_TYPE jobsettings, string generic, string productfamily, string productversion, string operationversion, System.AsyncCallback callback, object asyncState) {
            // Starts AuthorizeEx. The operation name passed here selects the AuthorizeEx mapping,
            // not the Authorize one, even though the argument lists look alike.
            return this.BeginInvoke("AuthorizeEx", new object[] {
                        mfpjobid,
                        userinfo,
                        deviceinfo,
                        jobsettings,
                        generic,
                        productfamily,
                        productversion,
                        operationversion}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.LIMITS_DOC_TYPE EndAuthorizeEx(System.IAsyncResult asyncResult, out string generic) {
            // Waits for the call and rethrows its error, if any.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.LIMITS_DOC_TYPE)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/EnableDevice", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        public void EnableDevice([System.Xml.Serialization.XmlElementAttribute("xml-doc-acl", IsNullable=true)] OSARemotableTypes.ACL_DOC_TYPE xmldocacl, [System.Xml.Serialization.XmlElementAttribute("xml-doc-limits", IsNullable=true)] OSARemotableTypes.LIMITS_DOC_TYPE xmldoclimits, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // Carries the Security header and sends an ACL document and a limits document. Both
            // are nullable, so passing null for either sends a nil element rather than leaving it
            // out.
            object[] results = this.Invoke("EnableDevice", new object[] {
                        xmldocacl,
                        xmldoclimits,
                        generic});
            // Void reply: generic alone at index 0.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginEnableDevice(OSARemotableTypes.ACL_DOC_TYPE xmldocacl, OSARemotableTypes.LIMITS_DOC_TYPE xmldoclimits, string generic, System.AsyncCallback callback, object asyncState) {
            // The Security header mapping from EnableDevice also applies to this asynchronous
            // start.
            return this.BeginInvoke("EnableDevice", new object[] {
                        xmldocacl,
                        xmldoclimits,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndEnableDevice(System.IAsyncResult asyncResult, out string generic) {
            // Completes the EnableDevice call and copies back generic.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetJobSettableElements", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("xml-doc-out")]
        public OSARemotableTypes.XML_DOC_DSC_TYPE GetJobSettableElements(OSARemotableTypes.ARG_SETTABLE_TYPE arg, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // Sends a single argument element plus the generic attribute, with no header. The
            // description document comes back in an xml-doc-out element.
            object[] results = this.Invoke("GetJobSettableElements", new object[] {
                        arg,
                        generic});
            // generic follows the returned document, so it is at index 1.
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.XML_DOC_DSC_TYPE)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetJobSettableElements(OSARemotableTypes.ARG_SETTABLE_TYPE arg, string generic, System.AsyncCallback callback, object asyncState) {
            // Starts the query asynchronously; the result is read through
            // EndGetJobSettableElements.
            return this.BeginInvoke("GetJobSettableElements", new object[] {
                        arg,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.XML_DOC_DSC_TYPE EndGetJobSettableElements(System.IAsyncResult asyncResult, out string generic) {
            // Blocks until the reply is decoded, then uses the same positions as the blocking
            // form.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.XML_DOC_DSC_TYPE)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetTotalCounters", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("counter", IsNullable=false)]
        [return: System.Xml.Serialization.XmlArrayAttribute("counters")]
        public OSARemotableTypes.COUNTER_TYPE[] GetTotalCounters([System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // Only generic is sent, as an attribute of an otherwise empty wrapper element. The
            // counters come back inside a counters element with one counter child per entry.
            object[] results = this.Invoke("GetTotalCounters", new object[] {
                        generic});
            // Even with no body arguments, the return slot comes first, so generic is at index 1.
            generic = ((string)(results[1]));
            // Each array entry corresponds to one counter child of the counters element in the
            // reply.
            return ((OSARemotableTypes.COUNTER_TYPE[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetTotalCounters(string generic, System.AsyncCallback callback, object asyncState) {
            // The request array holds just generic, the only input this operation has.
            return this.BeginInvoke("GetTotalCounters", new object[] {
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.COUNTER_TYPE[] EndGetTotalCounters(System.IAsyncResult asyncResult, out string generic) {
            // Finishes the counters request and separates the array from generic.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.COUNTER_TYPE[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/SetJobElements", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SetJobElements(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlElementAttribute("config-data")] OSARemotableTypes.XML_DOC_SET_TYPE configdata, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // Sends the job id, the configuration document as a config-data element, and generic,
            // with no header.
            object[] results = this.Invoke("SetJobElements", new object[] {
                        JobId,
                        configdata,
                        generic});
            // Void reply: generic at index 0.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetJobElements(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, OSARemotableTypes.XML_DOC_SET_TYPE configdata, string generic, System.AsyncCallback callback, object asyncState) {
            // Asynchronous start with the same three values in the same order.
            return this.BeginInvoke("SetJobElements", new object[] {
                        JobId,
                        configdata,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndSetJobElements(System.IAsyncResult asyncResult, out string generic) {
            // Completes SetJobElements and returns generic through the out parameter.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetJobStatus", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("job-status")]
        public OSARemotableTypes.JOB_STATUS_TYPE GetJobStatus(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // Queries the state of the job identified by JobId; no header is attached.
            object[] results = this.Invoke("GetJobStatus", new object[] {
                        JobId,
                        generic});
            // Non-void, so generic is at index 1 and the job status is at index 0.
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.JOB_STATUS_TYPE)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetJobStatus(OSARemotableTypes.OSA_JOB_ID_TYPE JobId, string generic, System.AsyncCallback callback, object asyncState) {
            // Begins the status query without waiting for the server.
            return this.BeginInvoke("GetJobStatus", new object[] {
                        JobId,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.JOB_STATUS_TYPE EndGetJobStatus(System.IAsyncResult asyncResult, out string generic) {
            // Waits for the status reply and rethrows any fault.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.JOB_STATUS_TYPE)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetJobResults", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("JobResults", IsNullable=false)]
        [return: System.Xml.Serialization.XmlArrayAttribute("executed-jobs")]
        public OSARemotableTypes.JOB_RESULTS_ABSTRACT_TYPE[] GetJobResults(OSARemotableTypes.GETJOBRESULTS_ARG1_TYPE arg, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // The element type of the returned array is abstract, so every non-null entry is an
            // instance of some concrete type derived from it, and callers have to test the runtime
            // type to read its fields.
            object[] results = this.Invoke("GetJobResults", new object[] {
                        arg,
                        generic});
            // generic is at index 1 behind the executed-jobs array.
            generic = ((string)(results[1]));
            // Each array entry comes from one JobResults child of the executed-jobs element in the
            // reply.
            return ((OSARemotableTypes.JOB_RESULTS_ABSTRACT_TYPE[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetJobResults(OSARemotableTypes.GETJOBRESULTS_ARG1_TYPE arg, string generic, System.AsyncCallback callback, object asyncState) {
            // Starts the results query asynchronously.
            return this.BeginInvoke("GetJobResults", new object[] {
                        arg,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.JOB_RESULTS_ABSTRACT_TYPE[] EndGetJobResults(System.IAsyncResult asyncResult, out string generic) {
            // Completes the query. The array and generic sit at the same indices as in the
            // synchronous form.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.JOB_RESULTS_ABSTRACT_TYPE[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/ShowScreen", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        public void ShowScreen(string UISessionId, [System.Xml.Serialization.XmlElementAttribute("screen-addr")] OSARemotableTypes.SHOWSCREEN_TYPE screenaddr, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // Carries the Security header. Unlike CreateJob, this UISessionId has no IsNullable
            // flag, so a null session id is left out of the request rather than sent as nil.
            object[] results = this.Invoke("ShowScreen", new object[] {
                        UISessionId,
                        screenaddr,
                        generic});
            // Void reply: generic at index 0.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginShowScreen(string UISessionId, OSARemotableTypes.SHOWSCREEN_TYPE screenaddr, string generic, System.AsyncCallback callback, object asyncState) {
            // The header from the ShowScreen mapping applies to this asynchronous start as well.
            return this.BeginInvoke("ShowScreen", new object[] {
                        UISessionId,
                        screenaddr,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndShowScreen(System.IAsyncResult asyncResult, out string generic) {
            // Finishes ShowScreen and copies back generic.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetLoginUser", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        [return: System.Xml.Serialization.XmlElementAttribute("user-info")]
        public OSARemotableTypes.USERINFO_TYPE GetLoginUser(OSARemotableTypes.GETLOGINUSER_ARG_TYPE arg, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic, [System.Xml.Serialization.XmlAttributeAttribute("product-family", DataType="positiveInteger")] out string productfamily, [System.Xml.Serialization.XmlAttributeAttribute("product-version")] out string productversion, [System.Xml.Serialization.XmlAttributeAttribute("operation-version")] out string operationversion) {
            // Here the three version strings are out parameters, whereas most other operations
            // take them as inputs. C# forbids reading an out parameter before it is assigned, so
            // each is set to null inside the initializer, which satisfies that rule and fills its
            // slot in the array in one step.
            object[] results = this.Invoke("GetLoginUser", new object[] {
                        arg,
                        generic,
                        productfamily = null,
                        productversion = null,
                        operationversion = null});
            // The reply array has five entries: user info at 0, generic at 1, then the three out
            // attributes at 2, 3 and 4 in declaration order.
            generic = ((string)(results[1]));
            // Any of these out values is null when the reply carries no such attribute.
            productfamily = ((string)(results[2]));
            productversion = ((string)(results[3]));
            operationversion = ((string)(results[4]));
            // The return value is read last, but it still comes from index 0.
            return ((OSARemotableTypes.USERINFO_TYPE)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetLoginUser(OSARemotableTypes.GETLOGINUSER_ARG_TYPE arg, string generic, string productfamily, string productversion, string operationversion, System.AsyncCallback callback, object asyncState) {
            // Unlike the blocking form, this method accepts the three version strings as inputs,
            // while EndGetLoginUser hands them back as outputs.
            return this.BeginInvoke("GetLoginUser", new object[] {
                        arg,
                        generic,
                        productfamily,
                        productversion,
                        operationversion}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.USERINFO_TYPE EndGetLoginUser(System.IAsyncResult asyncResult, out string generic, out string productfamily, out string productversion, out string operationversion) {
            // Waits for the GetLoginUser call to finish and rethrows any failure.
            object[] results = this.EndInvoke(asyncResult);
            // The five-slot layout matches the synchronous form, with generic at 1 and the version
            // attributes at 2 through 4.
            generic = ((string)(results[1]));
            productfamily = ((string)(results[2]));
            productversion = ((string)(results[3]));
            operationversion = ((string)(results[4]));
            return ((OSARemotableTypes.USERINFO_TYPE)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetUserInfo", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("user-info")]
        public OSARemotableTypes.CREDENTIALS_TYPE GetUserInfo(OSARemotableTypes.GETUSERINFO_ARG_TYPE arg, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic, [System.Xml.Serialization.XmlAttributeAttribute("product-family", DataType="positiveInteger")] string productfamily, [System.Xml.Serialization.XmlAttributeAttribute("product-version")] string productversion, [System.Xml.Serialization.XmlAttributeAttribute("operation-version")] string operationversion) {
            // No header is sent. The argument and four attributes go out, and only the credentials
            // and generic return, because the version strings here are plain inputs.
            object[] results = this.Invoke("GetUserInfo", new object[] {
                        arg,
                        generic,
                        productfamily,
                        productversion,
                        operationversion});
            // generic is at index 1 behind the returned credentials.
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.CREDENTIALS_TYPE)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetUserInfo(OSARemotableTypes.GETUSERINFO_ARG_TYPE arg, string generic, string productfamily, string productversion, string operationversion, System.AsyncCallback callback, object asyncState) {
            // Same five values in the same order as GetUserInfo.
            return this.BeginInvoke("GetUserInfo", new object[] {
                        arg,
                        generic,
                        productfamily,
                        productversion,
                        operationversion}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.CREDENTIALS_TYPE EndGetUserInfo(System.IAsyncResult asyncResult, out string generic) {
            // Completes GetUserInfo. The version strings sent in BeginGetUserInfo are not
            // returned.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.CREDENTIALS_TYPE)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/ReserveJob", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Credentials")]
        public OSARemotableTypes.CREDENTIALS_TYPE ReserveJob(OSARemotableTypes.E_MFP_JOB_TYPE jobtype, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string UISessionId, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // Same request shape as CreateJob (job type, nullable UI session id, generic), but
            // without the Security header, and the reply is a Credentials element rather than a
            // job id.
            object[] results = this.Invoke("ReserveJob", new object[] {
                        jobtype,
                        UISessionId,
                        generic});
            // Non-void, so generic is at index 1.
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.CREDENTIALS_TYPE)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginReserveJob(OSARemotableTypes.E_MFP_JOB_TYPE jobtype, string UISessionId, ref string generic, System.AsyncCallback callback, object asyncState) {
            // generic is declared ref here, but this method only reads it into the request array
            // and never assigns it, so the caller's variable stays unchanged; the server's value
            // arrives through EndReserveJob.
            return this.BeginInvoke("ReserveJob", new object[] {
                        jobtype,
                        UISessionId,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.CREDENTIALS_TYPE EndReserveJob(System.IAsyncResult asyncResult, out string generic) {
            // Waits for ReserveJob and separates the credentials from generic.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[1]));
            return ((OSARemotableTypes.CREDENTIALS_TYPE)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/GetDeviceSettings", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("Security")]
        [return: System.Xml.Serialization.XmlElementAttribute("device-info")]
        public OSARemotableTypes.DEVICE_INFO_TYPE GetDeviceSettings([System.Xml.Serialization.XmlAttributeAttribute()] ref string generic, [System.Xml.Serialization.XmlElementAttribute("device-setting")] out OSARemotableTypes.DEVICE_SETTING_TYPE devicesetting, out OSARemotableTypes.CONFIGURATION_TYPE configuration, [System.Xml.Serialization.XmlArrayItemAttribute("screen", IsNullable=false)] out OSARemotableTypes.SCREEN_INFO_TYPE[] screens) {
            // Carries the Security header, and the request holds nothing but the generic
            // attribute. The out parameters are not put in the request array because they are
            // outputs only.
            object[] results = this.Invoke("GetDeviceSettings", new object[] {
                        generic});
            // Reply layout: device info at 0, generic at 1, then devicesetting, configuration and
            // screens at 2, 3 and 4, matching the order in which the out parameters are declared.
            generic = ((string)(results[1]));
            devicesetting = ((OSARemotableTypes.DEVICE_SETTING_TYPE)(results[2]));
            configuration = ((OSARemotableTypes.CONFIGURATION_TYPE)(results[3]));
            screens = ((OSARemotableTypes.SCREEN_INFO_TYPE[])(results[4]));
            // The device info is the return value, so it is taken from index 0 even though it is
            // assigned last.
            return ((OSARemotableTypes.DEVICE_INFO_TYPE)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetDeviceSettings(string generic, System.AsyncCallback callback, object asyncState) {
            // Starts GetDeviceSettings with only generic as input. The header from the synchronous
            // mapping still applies.
            return this.BeginInvoke("GetDeviceSettings", new object[] {
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public OSARemotableTypes.DEVICE_INFO_TYPE EndGetDeviceSettings(System.IAsyncResult asyncResult, out string generic, out OSARemotableTypes.DEVICE_SETTING_TYPE devicesetting, out OSARemotableTypes.CONFIGURATION_TYPE configuration, out OSARemotableTypes.SCREEN_INFO_TYPE[] screens) {
            // Blocks until the device settings reply is decoded.
            object[] results = this.EndInvoke(asyncResult);
            // Same five-slot layout as the synchronous form: generic at 1, with the three extra
            // outputs at 2, 3 and 4.
            generic = ((string)(results[1]));
            devicesetting = ((OSARemotableTypes.DEVICE_SETTING_TYPE)(results[2]));
            configuration = ((OSARemotableTypes.CONFIGURATION_TYPE)(results[3]));
            screens = ((OSARemotableTypes.SCREEN_INFO_TYPE[])(results[4]));
            return ((OSARemotableTypes.DEVICE_INFO_TYPE)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/SetDeviceContext", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SetDeviceContext([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string UISessionId, [System.Xml.Serialization.XmlElementAttribute("property")] OSARemotableTypes.PROPERTY_TYPE[] property, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic) {
            // property is serialized with XmlElement rather than XmlArray, so each PROPERTY_TYPE
            // entry becomes its own property element directly inside the request wrapper, with no
            // enclosing list element. A null UISessionId is sent as nil.
            object[] results = this.Invoke("SetDeviceContext", new object[] {
                        UISessionId,
                        property,
                        generic});
            // Void reply: generic at index 0.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetDeviceContext(string UISessionId, OSARemotableTypes.PROPERTY_TYPE[] property, string generic, System.AsyncCallback callback, object asyncState) {
            // Asynchronous start with the session id, the property array and generic, in that
            // order.
            return this.BeginInvoke("SetDeviceContext", new object[] {
                        UISessionId,
                        property,
                        generic}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndSetDeviceContext(System.IAsyncResult asyncResult, out string generic) {
            // Finishes SetDeviceContext and copies back generic.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/NotifyUserCredentials", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void NotifyUserCredentials([System.Xml.Serialization.XmlElementAttribute("user-info")] OSARemotableTypes.CREDENTIALS_TYPE userinfo, [System.Xml.Serialization.XmlElementAttribute("device-info")] OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic, [System.Xml.Serialization.XmlAttributeAttribute("product-family", DataType="positiveInteger")] string productfamily, [System.Xml.Serialization.XmlAttributeAttribute("product-version")] string productversion, [System.Xml.Serialization.XmlAttributeAttribute("operation-version")] string operationversion) {
            // Sends the same six values in the same order as Authenticate, but the operation is
            // void, so nothing besides generic comes back.
            object[] results = this.Invoke("NotifyUserCredentials", new object[] {
                        userinfo,
                        deviceinfo,
                        generic,
                        productfamily,
                        productversion,
                        operationversion});
            // generic is at index 0 because there is no return slot.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginNotifyUserCredentials(OSARemotableTypes.CREDENTIALS_TYPE userinfo, OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, string generic, string productfamily, string productversion, string operationversion, System.AsyncCallback callback, object asyncState) {
            // The argument order mirrors NotifyUserCredentials, which the base class relies on to
            // map each slot.
            return this.BeginInvoke("NotifyUserCredentials", new object[] {
                        userinfo,
                        deviceinfo,
                        generic,
                        productfamily,
                        productversion,
                        operationversion}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndNotifyUserCredentials(System.IAsyncResult asyncResult, out string generic) {
            // Completes the notification call and rethrows any error from it.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:schemas-sc-jp:mfp:osa-1-1/Alive", RequestNamespace="urn:schemas-sc-jp:mfp:osa-1-1", ResponseNamespace="urn:schemas-sc-jp:mfp:osa-1-1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Alive([System.Xml.Serialization.XmlElementAttribute("device-info")] OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, [System.Xml.Serialization.XmlAttributeAttribute()] ref string generic, [System.Xml.Serialization.XmlAttributeAttribute("product-family", DataType="positiveInteger")] string productfamily, [System.Xml.Serialization.XmlAttributeAttribute("product-version")] string productversion, [System.Xml.Serialization.XmlAttributeAttribute("operation-version")] string operationversion) {
            // Sends the device info, generic and the three version attributes, with no header. As
            // a void operation, only generic comes back.
            object[] results = this.Invoke("Alive", new object[] {
                        deviceinfo,
                        generic,
                        productfamily,
                        productversion,
                        operationversion});
            // The reply array has one entry, generic at index 0.
            generic = ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAlive(OSARemotableTypes.DEVICE_INFO_TYPE deviceinfo, string generic, string productfamily, string productversion, string operationversion, System.AsyncCallback callback, object asyncState) {
            // Starts Alive asynchronously with the same five values in the same order.
            return this.BeginInvoke("Alive", new object[] {
                        deviceinfo,
                        generic,
                        productfamily,
                        productversion,
                        operationversion}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndAlive(System.IAsyncResult asyncResult, out string generic) {
            // Waits for Alive to finish, rethrowing any fault, and returns the echoed generic.
            object[] results = this.EndInvoke(asyncResult);
            generic = ((string)(results[0]));
        }
    }
}
