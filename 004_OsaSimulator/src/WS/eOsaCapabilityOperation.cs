/*
 * Returns the device capability document, read from CapabilityResponse.xml in the data directory,
 * as XML text inside a JSON XmlDataReply; only version 1 is accepted.
 */
using System;
using OsaSimulator.Utility;

using System.Web.Script.Serialization;

namespace OsaSimulator.WS
{
    internal class eOsaCapabilityOperation
    {
        private int eosaVersion;

        public string CapabilityOperation(int version)
        {
            System.Web.Script.Serialization.JavaScriptSerializer jsonObj = new JavaScriptSerializer();
            this.eosaVersion = version;
            if (1 != eosaVersion)
            {
                ErrCodeReply<bool, string> xCap = new ErrCodeReply<bool, string>(false, "InvalidArgs");
                string JSON = jsonObj.Serialize(xCap);
                return JSON;
            }

            string xmlFile = Utils.DataDir + @"\CapabilityResponse.xml";
            string xmlP = UtilityFunctions.GetXmlString(xmlFile);
            XmlDataReply<bool, string> xCapOpResult = new XmlDataReply<bool, string>(true, xmlP);
            string jsonStr = jsonObj.Serialize(xCapOpResult);
            jsonStr = jsonStr.Replace("\\u003c", "<");
            jsonStr = jsonStr.Replace("\\u003e", ">");
            return jsonStr;
        }
    }
}
