/*
 * Wraps a document-filing attribute update. UpdateFileAttributes checks the version and passes the
 * file, current and new password, name, property and public-PDF flag to the shared DFOperation. It
 * returns JSON with fileId on success or errCode on failure.
 */
using OsaSimulator.Core;
using System.Web.Script.Serialization;


namespace OsaSimulator.WS
{
    class eOsaUpdateFileAttributesOperation
    {
        DFOperation _df;

        public eOsaUpdateFileAttributesOperation(DFOperation df)
        {
            _df = df;
        }

        public string UpdateFileAttributes(int eOsaVersion, int fileId, string pwd, string newPwd, string fileName, int property, bool publicPDF)
        {
            string strRes = string.Empty;

            // Any version but 1 returns the bare text "InvalidArgs" rather than JSON.
            if (1 != eOsaVersion)
            {
                return "InvalidArgs";
            }


            DFOperation.UpdateFileAttributesResult updatefa = _df.UpdateFileAttributes(eOsaVersion, fileId, pwd, newPwd, fileName, property, publicPDF);

            JavaScriptSerializer oJSonSer = new JavaScriptSerializer();
            if (updatefa.result)
            {
                var data = new { result = updatefa.result, fileId = updatefa.fileId };
                strRes = oJSonSer.Serialize(data);
            }
            else
            {
                var data = new { result = updatefa.result, errCode = updatefa.errCode };
                strRes = oJSonSer.Serialize(data);
            }
            
           
            return strRes;
        }
    }
}
