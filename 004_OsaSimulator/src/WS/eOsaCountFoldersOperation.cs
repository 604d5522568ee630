/*
 * Adapts a count-folders request to the DFOperation given at construction and returns its result
 * as JSON, or the bare string "InvalidArgs" for any version other than 1.
 */
namespace OsaSimulator.WS
{
	using System.Web;
	using Debug;
        using Core;
        using System.Web.Script.Serialization;

	internal class eOsaCountFoldersOperation
	{
		private DFOperation _df = null;		

		/// <summary>
		/// The DFOperation is held for the object's lifetime and used by every CountFolders call.
		/// </summary>
		public eOsaCountFoldersOperation(DFOperation df) 
		{
			_df = df;
		}

		public string CountFolders(int eOsaVersion, int folderType, string initial)
		{
			string JSON = string.Empty;
			
			if (1 != eOsaVersion)
			{
				return "InvalidArgs";
			}
			
			// The folder type and initial are passed to DFOperation unchanged.
			DFOperation.CountFoldersResult rc = _df.CountFolders(eOsaVersion, folderType, initial);
			JavaScriptSerializer jsonObj = new JavaScriptSerializer();
			// Same success and failure shapes as CountFiles: a count through CountReply or an error
			// code through ErrCodeReply.
			if (rc.result)
			{
                                CountReply<bool, int> xCountFoldersOpRes = new CountReply<bool, int>(rc.result, rc.count);
                                JSON = jsonObj.Serialize(xCountFoldersOpRes);
                                return JSON;
			}
			else
			{
                                ErrCodeReply<bool, string> xFailCountFolders = new ErrCodeReply<bool, string>(rc.result, rc.errCode);
                                JSON = jsonObj.Serialize(xFailCountFolders);
                                return JSON;
                        }
		}	
	}
}
