/*
 * Declares the contract for a set of remote device operations. Each returns its result as a string
 * except ProxyHttpPort, which returns an int. Nearly every operation takes a leading version
 * argument; eOsaEnableDevice, eOsaGetJobResults and the four proxy accessors take none. The
 * operations fall into device and job control, file handling, folder handling and proxy settings.
 * Files and folders are addressed by integer ids and, in most file and folder calls, a password.
 */
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace OSARemotableTypes {
    public interface IEOsaCoreWs
    {
         string eOsaValidateVKey(int version, string vkey, int mode );
         string eOsaCapability(int version);
         string eOsaGetDeviceSettings(int version);        
         string eOsaGetTotalCounters(int version);
         string eOsaSetDeviceContext(int version, string listParams);
         string eOsaShowAppScreen(int version, string uri);
         string eOsaShowMFPScreen( int version, string mainscreen, string subscreen );
         string eOsaSubscribe(int version, string evtType, string url, bool action);
         string eOsaGetJobSettableElements(int version, string jobType, int fileId, string pwd);
         /// <summary>
         /// Job parameters are passed here as a string array, while eOsaResumeJob and
         /// eOsaCheckParams take theirs as a single string.
         /// </summary>
         string eOsaExecuteJob(int version, string jobType, string[] inParams);
         string eOsaCancelJob(int version, string jobType, string jobId);
         string eOsaGetJobStatus(int version, string jobType, string jobId);
         string eOsaResumeJob(int version, string jobType, string jobId, string inParams);
         string eOsaNotifyReadEnd(int version, string jobType, string jobId);
         string eOsaCheckParams(int version, string jobType, string jobParams);

         string eOsaGetLoginUser (int version);

         string eOsaCountFiles(int version, int folderType, int folderId, string pwd);
         /// <summary>
         /// Besides the filters that eOsaCountFiles takes, this adds start, num, sortKey and
         /// sortOrder. eOsaListFolders extends eOsaCountFolders with the same four arguments.
         /// </summary>
         string eOsaListFiles(int version, int folderType, int folderId, string pwd, int start, int num, int sortKey, int sortOrder);
         string eOsaDeleteFile(int version, int fileId, string pwd);
         string eOsaMoveFile(int version, int fileId, int folderType, int folderId, string pwd);
         string eOsaGetFileAttributes(int version, int fileId, string pwd);
         string eOsaUpdateFileAttributes(int version, int fileId, string pwd, string newPwd, string fileName, int property, bool publicPDF);
         string eOsaGetThumbnail(int version, int fileId, string pwd, int page);

         string eOsaCountFolders(int version, int folderType, string initial);
         string eOsaListFolders(int version, int folderType, string initial, int start, int num, int sortKey, int sortOrder);
         string eOsaCreateFolder(int version, string folderName, string pwd, string initial);
         string eOsaDeleteFolder(int version, int folderId, string pwd);
         string eOsaUpdateFolderAttributes(int version, int folderId, string password, string newPassword, string folderName, string initial);

         string eOsaGetFreeSpace(int version);
         string eOsaEnableDevice();
         string eOsaGetJobResults();
		 	
		 string ProxyHostName();
		 int ProxyHttpPort();
		 string ProxyUsername();
		 string ProxyPassword();
	}
}
