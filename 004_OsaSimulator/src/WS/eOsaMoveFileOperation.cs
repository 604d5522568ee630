/*
 * Wraps a document-filing move request. MoveFile checks the version and passes the file, target
 * folder and password to the shared DFOperation. It serializes the outcome as JSON, with fileId on
 * success or errCode on failure.
 */
using System.Web.Script.Serialization;
using OsaSimulator.Utility;
using OsaSimulator.Core;

namespace OsaSimulator.WS
{
    class eOsaMoveFileOperation
    {
        DFOperation _df;

        public eOsaMoveFileOperation(DFOperation df)
        {
            _df = df;
        }

        public string MoveFile(int eOsaVersion, int fileId, int folderType, int folderId, string pwd)
        {
            string strRes = string.Empty;

            // Any version but 1 returns the bare text "InvalidArgs" rather than JSON.
            if (1 != eOsaVersion)
            {
                return "InvalidArgs";
            }

            DFOperation.MoveFileResult mresult = _df.MoveFile(eOsaVersion, fileId, folderType, folderId, pwd);

            JavaScriptSerializer oJSonSer = new JavaScriptSerializer();
            if (mresult.result)
            {
                var data = new { result = mresult.result, fileId = mresult.fileId};
                strRes = oJSonSer.Serialize(data);
            }
            else
            {
                var data = new { result = mresult.result, errCode = mresult.errCode };
                strRes = oJSonSer.Serialize(data);
            }
            return strRes;
           
            
        }
    }
}
