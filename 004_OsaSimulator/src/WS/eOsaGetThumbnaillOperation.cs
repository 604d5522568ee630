/*
 * Wraps a document-filing thumbnail request. GetThumbnail checks the version, passes the arguments
 * to the shared DFOperation and serializes its result as JSON, with fileId and url on success or
 * errCode on failure.
 */
using System.Web.Script.Serialization;
using OsaSimulator.Core;

namespace OsaSimulator.WS
{
    class eOsaGetThumbnaillOperation
    {
        DFOperation _df;

        /// <summary>
        /// The DFOperation is supplied by the caller and used for every request on this instance.
        /// </summary>
        public eOsaGetThumbnaillOperation(DFOperation df)
        {
            _df = df;
        }

        public string GetThumbnail(int eOsaVersion, int fileId, string pwd, int page)
        {
            string strRes = string.Empty;
            // A wrong version returns the bare text "InvalidArgs", not a JSON object.
            if (1 != eOsaVersion)
            {
                return "InvalidArgs";
            }

            DFOperation.GetThumbnailResult thumbnail = _df.GetThumbnail(eOsaVersion, fileId, pwd, page);

            JavaScriptSerializer oJSonSer = new JavaScriptSerializer();
            if (thumbnail.result)
            {
                var data = new { result = thumbnail.result, fileId = thumbnail.fileId, url = thumbnail.url };
                strRes = oJSonSer.Serialize(data);
            }
            else
            {
                var data = new { result = thumbnail.result, errCode = thumbnail.errCode };
                strRes = oJSonSer.Serialize(data);
            }
            return strRes;
          
        }
    }
}
