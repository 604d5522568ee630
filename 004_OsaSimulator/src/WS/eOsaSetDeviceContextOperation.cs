/*
 * Applies a list of device-context properties. SetDeviceContext checks the version, parses the
 * listParams JSON into name/value pairs and copies them into a PROPERTY_TYPE array. It then runs
 * SetDeviceContextOperation with the control panel's IsEOsaJob flag raised for the duration.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using OSARemotableTypes;
using OsaSimulator.Utility;

namespace OsaSimulator.WS
{
    class eOsaSetDeviceContextOperation
    {
        private int eOsaVersion;

        public string SetDeviceContext(int version, string listParams)
        {
            eOsaVersion = version;
            JavaScriptSerializer oJSS = new JavaScriptSerializer();

            if (1 != eOsaVersion)
            {
                 var tData = new { result = false, errCode = "InvalidArgs" };
                string str = oJSS.Serialize(tData);
                return str;
            }

        

            Dictionary<string, string> parseDictionary = UtilityFunctions.ParseJsonToDictionary(listParams);

            // One slot per parsed pair, so an empty object gives an empty array. Pairs keep the
            // dictionary's enumeration order, and the loop stops once every slot is filled.
            OSARemotableTypes.PROPERTY_TYPE[] paramList = new PROPERTY_TYPE[parseDictionary.Count];
            int i = 0;
            foreach (KeyValuePair<string, string> kvp in parseDictionary)
            {
                  paramList[i] = new OSARemotableTypes.PROPERTY_TYPE();
                  paramList[i].sysname = kvp.Key;
                  paramList[i].Value = kvp.Value;
                 
                  i++;
                  if (i == parseDictionary.Count)
                      break;
             }

             // IsEOsaJob is true only while the operation runs. It is cleared even if Execute_Impl
             // throws.
             Core.Device.ControlPanel.IsEOsaJob = true;
             try
             {

            OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE wsdlVersion=0;
            wsdlVersion = OSARemotableTypes.WSDL_BUILD_NUMBER_TYPE.Item10019;


             // Runs with a null first argument and an empty string, and passes the WSDL build
             // number by reference.
             SetDeviceContextOperation oSetDeviceContextOperation = new SetDeviceContextOperation(null, string.Empty, paramList, ref wsdlVersion);
             oSetDeviceContextOperation.Execute_Impl();
             }

             finally
             {
             Core.Device.ControlPanel.IsEOsaJob = false;
             }
       
             // Reached only when Execute_Impl returns normally; its exceptions leave the method
             // after the flag is cleared.
             var sData = new { result = true };
                string strResult = oJSS.Serialize(sData);
                return strResult;
    

        }
    }
}
