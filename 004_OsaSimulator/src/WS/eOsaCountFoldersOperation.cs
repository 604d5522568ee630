namespace OsaSimulator.WS
{
	using System.Web;
	using Debug;
        using Core;
        using System.Web.Script.Serialization;

	internal class eOsaCountFoldersOperation
	{
		private DFOperation _df = null;		

		public eOsaCountFoldersOperation(DFOperation df) 
		{
			_df = df;
		}

		public string CountFolders(int eOsaVersion, int folderType, string initial)
		{
			string JSON = string.Empty;
			
			if (1 != eOsaVersion)
			{
				// Plain text instead of JSON, as in CountFiles.
				return "InvalidArgs";
			}
			
			DFOperation.CountFoldersResult rc = _df.CountFolders(eOsaVersion, folderType, initial);
			JavaScriptSerializer jsonObj = new JavaScriptSerializer();
			// Same success and failure shapes as CountFiles: a count through k or an error code
			// through f.
			if (rc.result)
			{
                                k<bool, int> xCountFilesOpRes = new k<bool, int>(rc.result, rc.count);
                                JSON = jsonObj.Serialize(xCountFilesOpRes);
                                return JSON;
			}
			else
			{
                                f<bool, string> xFailCountFiles = new f<bool, string>(rc.result, rc.errCode);
                                JSON = jsonObj.Serialize(xFailCountFiles);
                                return JSON;
                        }
		}	
	}
}
