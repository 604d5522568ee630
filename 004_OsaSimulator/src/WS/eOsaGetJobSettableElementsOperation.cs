/*
 * Answers an eOSA request for a job type's settable elements with a JSON string that embeds a
 * canned XML response read from the data directory. GetJobElements validates the version and job
 * type, upper-cases the type and asks GetFilePath for the matching file. It then wraps that file's
 * XML text in a { result, xmlData } object. Any rejected input yields { result: false, errCode }
 * instead.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using OsaSimulator.Utility;
using OsaSimulator;

namespace OsaSimulator.WS
{
    class eOsaGetJobSettableElementsOperation
    {
        /// <summary>
        /// Holds the XML text of the last file served and is overwritten on every successful call.
        /// </summary>
        string   strGJSE = string.Empty;
        XmlDocument  xmlDoc = null; 
        /// <summary>
        /// Written by GetFilePath and returned from it, so it keeps either the last resolved path
        /// or an empty string.
        /// </summary>
        string filePath = string.Empty;

         public string GetJobElements(int version, string jobType, int fileId, string pwd)
         {
                     // Only version 1 with a non-empty job type is accepted; anything else returns
                     // INVALID_ARGS before any file is touched.
                     if ((String.IsNullOrEmpty(jobType) == true) || (version != 1))
                     {
                        string ret = InternalErrors.INVALID_ARGS;
                        var sData = new { result = false, errCode = ret };
                        System.Web.Script.Serialization.JavaScriptSerializer oJSS = new System.Web.Script.Serialization.JavaScriptSerializer();
                        string strResult = oJSS.Serialize(sData);
                        return strResult;
                     }

                     // Upper-casing makes the lookup case-insensitive, so "scan" and "Scan" both
                     // resolve to the SCAN file.
                     string tJobType = jobType.ToUpperInvariant();

                    string path = GetFilePath(tJobType);

                    // An empty path means GetFilePath did not recognise the job type, and it is
                    // reported with the same INVALID_ARGS code as bad arguments.
                    if (string.IsNullOrEmpty(path))
                    {
                        string ret = InternalErrors.INVALID_ARGS;
                        var sData = new { result = false, errCode = ret };
                        System.Web.Script.Serialization.JavaScriptSerializer oJSS = new System.Web.Script.Serialization.JavaScriptSerializer();
                        string strResult = oJSS.Serialize(sData);
                        return strResult;
                      
                    }

                     strGJSE = Utility.UtilityFunctions.GetXmlString(path);
                     var Data = new { result = true, xmlData = strGJSE };
                     System.Web.Script.Serialization.JavaScriptSerializer oJSonSer = new System.Web.Script.Serialization.JavaScriptSerializer();
                     string strRes = oJSonSer.Serialize(Data); 
                     strRes = strRes.Replace("\\u003c", "<");
                     strRes = strRes.Replace("\\u003e", ">");
                     return strRes;
    
        }

         /// <summary>
         /// Maps an already upper-cased job type to its response file under Utils.DataDir, for
         /// example "COPY" to GetJobSettableElementsResCopy.xml. Matching is exact, so lower-case
         /// input reaches the default branch.
         /// </summary>
         internal string GetFilePath(string jobType)
         {

             switch (jobType)
             {

                 case "SCAN":
                     filePath = Utils.DataDir + @"\GetJobSettableElementsResScan.xml";
                     break;

                 case "PRINT":
                     filePath = Utils.DataDir + @"\GetJobSettableElementsResPrint.xml";
                     break;

                 case "COPY":
                     filePath = Utils.DataDir + @"\GetJobSettableElementsResCopy.xml";
                     break;

                 case "FAXSEND":
                     filePath = Utils.DataDir + @"\GetJobSettableElementsResFaxSend.xml";
                     break;

                 case "IFAXSEND":
                     filePath = Utils.DataDir + @"\GetJobSettableElementsResIFaxSend.xml";
                     break;

                 case "DFSCAN":
                     filePath = Utils.DataDir + @"\GetJobSettableElementsResDFScan.xml";
                     break;

                 case "DFPRINT":
                     filePath = Utils.DataDir + @"\GetJobSettableElementsResDFPrint.xml";
                     break;

                 case "DFFAXSEND":
                     filePath = Utils.DataDir + @"\GetJobSettableElementsResDFFaxSend.xml";
                     break;

                 // Unknown types, such as "DOCFILING", produce an empty string, which the caller
                 // treats as invalid arguments.
                 default :
                     filePath = string.Empty;
                     break;
             }
             return filePath;
         }
    }
}
