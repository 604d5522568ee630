/*
 * Wraps a document-filing folder-list request. ListFolders checks the version and forwards the
 * folder type, initial, paging and sort arguments to the shared DFOperation. It returns the XML
 * listing in JSON on success, or the error code on failure.
 */
using System;
using System.Web.Script.Serialization;
using OsaSimulator.Core;

namespace OsaSimulator.WS
{
   class eOsaListFoldersOperation
    {
       DFOperation _df;

       public eOsaListFoldersOperation(DFOperation df)
       {
           _df = df;
       }

       public string ListFolders(int eOsaVersion, int folderType, string initial, int start, int num, int sortKey, int sortOrder)
       {
           string strRes = string.Empty;

           // Any version but 1 returns the bare text "InvalidArgs" rather than JSON.
           if (1 != eOsaVersion)
           {
               return "InvalidArgs";
           }


           DFOperation.ListFoldersResult foldersList = _df.ListFolders(eOsaVersion, folderType, initial, start, num, sortKey, sortOrder);

           JavaScriptSerializer oJSonSer = new JavaScriptSerializer();
           if (foldersList.result)
           {
               var data = new { result = foldersList.result, xmlData = foldersList.xmlData };
                strRes = oJSonSer.Serialize(data);
                strRes = strRes.Replace("\\u003c", "<");
                strRes = strRes.Replace("\\u003e", ">");
           }
          else
           {
                var data = new { result = foldersList.result, errCode = foldersList.errCode };
                strRes = oJSonSer.Serialize(data);
           }
          
           return strRes;
       }
    }
}
