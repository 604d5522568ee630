/*
 * Adapts a count-files request to the DFOperation supplied at construction and turns its result
 * into a JSON reply. Only version 1 reaches DFOperation; any other version returns the bare string
 * "InvalidArgs".
 */
namespace OsaSimulator.WS
{
	using System.Web;
	using Debug;
        using Core;
        using System.Web.Script.Serialization;


	internal class eOsaCountFilesOperation
	{
		private DFOperation _df = null;		

		/// <summary>
		/// The same DFOperation serves every call, and a null one makes CountFiles throw
		/// NullReferenceException once the version check passes.
		/// </summary>
		public eOsaCountFilesOperation(DFOperation df) 
		{
			_df = df;
		}

                public string CountFiles(int eOsaVersion, int folderType, int folderId, string pwd)
		{             
			string JSON = string.Empty;
			
                        if (1 != eOsaVersion)
			{
				return "InvalidArgs";
			}
			
			// The version, folder type, folder id and password are passed through unchanged.
			DFOperation.CountFilesResult rc = _df.CountFiles(eOsaVersion, folderType, folderId, pwd);
			JavaScriptSerializer jsonObj = new JavaScriptSerializer();
			// Success returns the count through CountReply; failure returns the error code through ErrCodeReply, so
			// callers must tell the two shapes apart by the first value.
			if (rc.result)
			{                                
                                CountReply<bool, int> xCountFilesOpRes = new CountReply<bool, int>(rc.result, rc.count);
                                JSON = jsonObj.Serialize(xCountFilesOpRes);                                                                                                                               
			}
			else
			{
                                ErrCodeReply<bool, string> xFailCountFiles = new ErrCodeReply<bool, string>(rc.result, rc.errCode);
                                JSON = jsonObj.Serialize(xFailCountFiles);
                        }
                    return JSON;
		}

	}
}
