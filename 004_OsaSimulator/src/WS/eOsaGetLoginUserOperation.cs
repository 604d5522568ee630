/*
 * Returns the logged-in user's information as JSON holding an XML document. GetLoginUser builds a
 * GetLoginUserOperation, which also yields the product family, product version and operation
 * version. It copies those, together with the device's WSDL version, into a GetLoginUserResponse
 * and fetches the user info. It then serializes the response into the osa-1-1 namespace and embeds
 * the XML text. A failing lookup gives errCode "OperationFailed", and absent user info or metadata
 * gives "AuthDisabled".
 */
using System;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using OSARemotableTypes;
using OsaSimulator.Core;

namespace OsaSimulator.WS
{
    /// <summary>
    /// XML shape of the response: four version attributes on the root element plus a user-info
    /// child element.
    /// </summary>
    public class GetLoginUserResponse
    {
        [XmlAttribute]
        public string generic;
        [XmlAttribute("product-family", DataType = "positiveInteger")]
        public string productfamily;
        [XmlAttribute("product-version")]
        public string productversion;
        [XmlAttribute("operation-version")]
        public string operationversion;
        [XmlElement("user-info")]
        public USERINFO_TYPE userinfo;
    }

    class eOsaGetLoginUserOperation
    {
        /// <summary>
        /// Records the requested version; GetLoginUser does not compare it against 1.
        /// </summary>
        private int eosaVersion = 0;

        public string GetLoginUser(int version)
        {
            eosaVersion = version;
            JavaScriptSerializer oJSS = new JavaScriptSerializer();
 
            string pfamily;
            string pversion;
            string opversion;
             OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE wsdlVersion=0;
              wsdlVersion = OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE.Item10019;
              GetLoginUserResponse getLogInUser = new GetLoginUserResponse();
              // The constructor fills pfamily, pversion and opversion through out parameters and
              // takes the WSDL build number by reference.
              GetLoginUserOperation oGetLoginUserOperation = new GetLoginUserOperation(null,null,ref wsdlVersion,out pfamily, out pversion, out opversion);

              getLogInUser.generic = Core.Device.WsdlVersion;
              getLogInUser.productfamily = pfamily;
              getLogInUser.productversion = pversion;
              getLogInUser.operationversion = opversion;
                
            try
            {
                  getLogInUser.userinfo = oGetLoginUserOperation.GetLoginUserInfo();
            }
            catch (OsaException)
            {
                var sData = new { result = false, errCode = "OperationFailed" };
                string strResult = oJSS.Serialize(sData);
                return strResult;
            }


            // Both the user info and its metadata must be present; otherwise the call reports
            // AuthDisabled rather than an empty document.
            if ((null != getLogInUser.userinfo) && (null != getLogInUser.userinfo.metadata))
            {
                 XmlSerializer serializer = new XmlSerializer(typeof(GetLoginUserResponse), "urn:schemas-sc-jp:mfp:osa-1-1");
                string value;
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (StreamReader reader = new StreamReader(memStream))
                    {
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        settings.Encoding = Encoding.UTF8;

                        using (XmlWriter xw = XmlWriter.Create(memStream, settings))
                        {

                            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                            // Binding the namespace to the empty prefix writes all elements
                            // unprefixed, in the default namespace.
                            ns.Add("", "urn:schemas-sc-jp:mfp:osa-1-1");

                            serializer.Serialize(xw, getLogInUser, ns);
                           
                        }

                        // Disposing the writer has flushed its output into the stream; rewinding
                        // lets the reader start at the first byte.
                        memStream.Position = 0;

                        value = reader.ReadToEnd();
                     }
                 }
      
                      var sData = new { result = true, xmlUserInfo = value };
                      string strResult = oJSS.Serialize(sData);
                      strResult = strResult.Replace("\\u003c", "<");
                      strResult = strResult.Replace("\\u003e", ">");
                      return strResult;
            }
            else
            {
                var sData = new { result = false, errCode = "AuthDisabled" };
                string strResult = oJSS.Serialize(sData);
                return strResult;
            }  
        }
    }
}
