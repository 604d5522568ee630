/*
 * Answers a key-validation request: when version and mode are both 1 it returns a JSON string with
 * success true and errCode none, whatever key was given; otherwise it returns the plain string
 * InvalidArgs.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;
using System.Globalization;
using OsaSimulator.Events;
using OsaSimulator.Core;

namespace OsaSimulator.WS
{
    internal class eOsaValidateVKeyOperation
    {
        string valKey = string.Empty;

        /// <summary>
        /// Constructor.
        /// </summary>
        public eOsaValidateVKeyOperation()
        {
        }

        /// <summary>
        /// ValidateVKeyOperation
        /// </summary>
        /// <param name="version">eOSA version</param>
        /// <param name="vkey">Key to validate</param>
        /// <param name="mode">Validation mode</param>
        /// <returns>string result</returns>
        public String ValidateVKeyOperation(int version, string vkey, int mode)
        {
            // The key stays in valKey on the instance after the call returns.
            valKey = vkey;

            string.Compare(valKey, "null", true, CultureInfo.InvariantCulture);


            // Either value other than 1, e.g. version 1 with mode 2, yields InvalidArgs.
            if (((1 != version) || (1 != mode) ))
            {
                return "InvalidArgs";
            }

            var ret = new { success = true, errCode = "none" };

            // Serializing the anonymous object turns its two properties into the JSON fields
            // success and errCode.
            JavaScriptSerializer js = new JavaScriptSerializer();
            string retValue = js.Serialize(ret);

            return retValue;
        }
    }

}
