/*
 * Returns the device's total counters as JSON holding an XML document. GetTotalCounters checks the
 * version and deserializes a counter array from counters.xml in the data directory. It wraps the
 * array in a GetTotalCountersResponse stamped with the device's WSDL and product versions. It then
 * serializes that response into the osa-1-1 namespace and embeds the resulting text under
 * xmlValue.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.Utility;

namespace OsaSimulator.WS
{
    /// <summary>
    /// XML shape of the response: four version attributes and a counters element.
    /// </summary>
    [SerializableAttribute]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    public class GetTotalCountersResponse
    {
        [System.Xml.Serialization.XmlAttribute("generic")]
        public string genericversion;

        [System.Xml.Serialization.XmlAttribute("product-family")]
        public string productfalimy;

        [System.Xml.Serialization.XmlAttribute("product-version")]
        public string productversion;

        [System.Xml.Serialization.XmlAttribute("operation-version")]
        public string operationversion;

         [System.Xml.Serialization.XmlElementAttribute("counters")]
        public COUNTERS_TYPE counters;


         /// <summary>
         /// Wrapper that makes the array appear as one counters element containing repeated counter
         /// elements.
         /// </summary>
         public class COUNTERS_TYPE
         {
             [System.Xml.Serialization.XmlElementAttribute("counter")]
             public COUNTER_TYPE[] counter;
         }
    }

    class eOsaGetTotalCountersOperation
    {
        private int eosaVersion = 0;

        public string GetTotalCounters(int version)
        {
            JavaScriptSerializer oJSS = new JavaScriptSerializer();
            eosaVersion = version;

            // Only version 1 is accepted; other values give errCode "InvalidArgs".
            if (1 != eosaVersion)
            {
                var Data = new { result = false, errCode = "InvalidArgs" };
                string strRes = oJSS.Serialize(Data);
                return strRes;
            }


            string path = Utils.DataDir + @"\counters.xml";

            // The file must hold the array in the form XmlSerializer produces for COUNTER_TYPE[].
            // A missing or malformed file throws out of this method, since nothing here catches
            // the exception.
            XmlSerializer ser = new XmlSerializer(typeof(COUNTER_TYPE[]));
            COUNTER_TYPE[]  retValue;
            using (System.IO.TextReader reader = new System.IO.StreamReader(path))
            {
                retValue = (COUNTER_TYPE[])ser.Deserialize(reader);

            }



            GetTotalCountersResponse getToalCounter = new GetTotalCountersResponse();


            getToalCounter.genericversion = Core.Device.WsdlVersion;
            // Invariant culture keeps the number's text independent of the machine's regional
            // settings.
            getToalCounter.productfalimy = Core.Device.Config.Product_family.ToString(System.Globalization.CultureInfo.InvariantCulture);
            getToalCounter.productversion = Core.Device.Config.Product_version;
            getToalCounter.operationversion = Core.Device.Config.Operation_version;

            getToalCounter.counters = new GetTotalCountersResponse.COUNTERS_TYPE();
            getToalCounter.counters.counter = retValue;

            // A second serializer, for the response type, with osa-1-1 as its default namespace.
            ser = new XmlSerializer(typeof(GetTotalCountersResponse), "urn:schemas-sc-jp:mfp:osa-1-1");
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
                        ns.Add("", "urn:schemas-sc-jp:mfp:osa-1-1");

                        ser.Serialize(xw, getToalCounter, ns);

                    }

                    // Disposing the writer flushed the XML into the stream; rewinding lets the
                    // reader return it from the start.
                    memStream.Position = 0;

                    value = reader.ReadToEnd();
                }
            }

            JavaScriptSerializer oJSonSer = new JavaScriptSerializer();
            var data = new { result = true, xmlValue = value };
            string strResult = oJSonSer.Serialize(data);
            strResult = strResult.Replace("\\u003c", "<");
            strResult = strResult.Replace("\\u003e", ">");
            return strResult;
        }
    }
}
