/*
 * Takes a job type and parameter string and answers with a JSON SuccessReply of true and 0, or
 * with a bare non-JSON string when the version or an input is rejected.
 */
using System.Xml.XPath;
using OsaSimulator.Utility;
using System.Xml.Schema;
using System.Web.Script.Serialization;

namespace OsaSimulator.WS
{
    internal class eOsaCheckParamsOperation
    {
        private string curJobType, curJobParams;

        public string CheckParams(
           int version,
           string jobType,
           string jobParams
            )
        {
            string JSON;

            if (1 != version)
            {
                return "InvalidArgs";
            }

            // Both values are only stored in fields; beyond the "null" check they are not
            // inspected.
            curJobType = jobType;
            // The match ignores case, so "NULL" also returns the plain string "null"; an actual
            // null reference does not match and passes on.
            if (string.Compare(curJobType, "null", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                return "null";
            }
            curJobParams = jobParams;

            if (string.Compare(curJobParams, "null", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                return "null";
            }

            // Return OK
            SuccessReply<bool, int> xCheckJobResult = new SuccessReply<bool, int>(true, 0);
            System.Web.Script.Serialization.JavaScriptSerializer jsonObj = new JavaScriptSerializer();
            JSON = jsonObj.Serialize(xCheckJobResult);
            return JSON;
        }
    }
}
