/*
 * Wraps a document-filing file-list request. ListFiles checks the version and forwards the folder,
 * password, paging and sort arguments to the shared DFOperation. It returns the XML listing in
 * JSON on success, or the error code on failure.
 */
using System;
using System.Web.Script.Serialization;
using OsaSimulator.Core;

namespace OsaSimulator.WS
{
   class eOsaListFilesOperation
    {
       /// <summary>
       /// Supplied through the constructor and shared by every call on this instance.
       /// </summary>
       DFOperation _df;
      

       public eOsaListFilesOperation(DFOperation df)
       {
           _df = df;
       }

       public string ListFiles(int eOsaVersion, int folderType, int folderId, string pwd, int start, int num, int sortKey, int sortOrder)
       {
           string strRes = string.Empty;

           // A wrong version returns the bare text "InvalidArgs", not a JSON object.
           if (1 != eOsaVersion)
           {
               return "InvalidArgs";
           }


           DFOperation.ListFilesResult filesList = _df.ListFiles(eOsaVersion, folderType, folderId, pwd, start, num, sortKey, sortOrder);
               
                     JavaScriptSerializer oJSonSer = new JavaScriptSerializer();
                     if (filesList.result)
                     {
                         var data = new { result = filesList.result, xmlData = filesList.xmlData };
                         strRes = oJSonSer.Serialize(data);
                         strRes = strRes.Replace("\\u003c", "<");
                         strRes = strRes.Replace("\\u003e", ">");
                     }
                     else
                     {
                         var data = new { result = filesList.result, errCode = filesList.errCode };
                         strRes = oJSonSer.Serialize(data);
                     }

           return strRes;
       }
    }
}
