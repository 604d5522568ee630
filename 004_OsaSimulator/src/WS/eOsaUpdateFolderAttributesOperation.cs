/*
 * Handles a folder-attribute update by rejecting any version other than 1, passing the arguments
 * to the DFOperation given at construction, and serializing its result to a JSON string with
 * success and either folderId or errCode.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;
using OsaSimulator.Events;
using OsaSimulator.Core;

namespace OsaSimulator.WS
{
    internal class eOsaUpdateFolderAttributesOperation
    {
        private DFOperation _df = null;
        public eOsaUpdateFolderAttributesOperation(DFOperation df)
        {
            this._df = df;
        }

        public String UpdateFolderAttributes(int eOsaVersion, int folderId, string password, string newPassword, string folderName, string initial)
        {
            string retValue = String.Empty;

            // Only version 1 is accepted; any other value returns the plain string InvalidArgs,
            // not JSON, and the DFOperation is never called.
            if (1 != eOsaVersion)
            {
                return "InvalidArgs";
            }

            DFOperation.UpdateFolderAttributesResult results = _df.UpdateFolderAttributes(eOsaVersion, folderId, password, newPassword, folderName, initial);

            JavaScriptSerializer js = new JavaScriptSerializer();

            // On success the object carries folderId, otherwise errCode, so the two fields never
            // appear together.
            if (results.result)
            {
                var ret = new { success = results.result, folderId = results.folderId };
                retValue = js.Serialize(ret);
            }
            else
            {
                var ret = new { success = results.result, errCode = results.errCode };
                retValue = js.Serialize(ret);
            }
            
            return retValue;
        }
    }
}
