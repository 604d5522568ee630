/*
 * Represents a simulated web service error and builds, at construction, the SOAP fault detail sent
 * to clients. The constructor stores the message, fault code and sub-code, then calls
 * CreateDetailNode. That method wraps the sub-code plus empty index and name elements in an
 * osa-detail element and keeps the serialized XML in detailNodeInnerXML.
 */
using System;
using System.Xml;
using System.Web.Services.Protocols;

namespace OsaSimulator.Core
{
    /// <summary>
    /// Signals an error during execution of the OSA web service.
    /// </summary>
    class OsaException : ApplicationException
    {
        public string Message = "";
        /// <summary>
        /// Defaults to the client fault code, but the only constructor shown overwrites it.
        /// </summary>
        public XmlQualifiedName Code = SoapException.ClientFaultCode;
        public string Actor = "/MfpWebServices/MFPCoreWS.asmx";
        public string subcode = "";

        public string detailNodeInnerXML = "";

        public OsaException(string errorMsg, XmlQualifiedName codeParam, string subCodeParam)
        {
            this.Code = codeParam;
            this.subcode = subCodeParam;
            this.Message = errorMsg;
            
            // Runs last because it reads subcode; called before that assignment, the sub-code
            // element would be empty.
            this.CreateDetailNode();
        }

        internal void CreateDetailNode()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode detailNode = doc.CreateNode(XmlNodeType.Element,
                SoapException.DetailElementName.Name,
                SoapException.DetailElementName.Namespace);

            XmlElement osadetailNode = doc.CreateElement(
                "osa",
                "osa-detail",
                "urn:schemas-sc-jp:mfp:osa-1-1");

            XmlElement subCodeNode = doc.CreateElement(
                "osa",
                "sub-code",
                "urn:schemas-sc-jp:mfp:osa-1-1");
            // An empty sub-code still yields an empty sub-code element.
            subCodeNode.InnerText = subcode;
            osadetailNode.AppendChild(subCodeNode);
            detailNode.AppendChild(osadetailNode);

            XmlElement detailIndex = doc.CreateElement(
                "osa",
                "index",
                "urn:schemas-sc-jp:mfp:osa-1-1");
            // Index and name are always sent empty.
            detailIndex.InnerText = "";
            osadetailNode.AppendChild(detailIndex);

            XmlElement detailName = doc.CreateElement(
                "osa",
                "name",
                "urn:schemas-sc-jp:mfp:osa-1-1");
            detailName.InnerText = "";
            osadetailNode.AppendChild(detailName);

            // AppendChild moves an already attached node instead of copying it, so detail keeps a
            // single osa-detail child.
            detailNode.AppendChild(osadetailNode);

            // InnerXml holds only the children, so the string is the osa-detail element without
            // the outer detail wrapper.
            this.detailNodeInnerXML = detailNode.InnerXml;
        }

    } // class OsaException

} // namespace OsaSimulator.Core
