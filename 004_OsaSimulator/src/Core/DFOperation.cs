/*
 * Simulates a document-filing store in which file and folder records are kept in two in-memory
 * DataTables that are loaded from, and rewritten to, file.xml and folder.xml in a base directory.
 * The constructor calls InitializeDF, which builds both table schemas, loads any saved XML and
 * seeds the MAIN and QUICK system folders; every public operation relies on that having run.
 * Public methods take plain arguments, check folder or file passwords through getFolderInfo and
 * getFileInfo, filter and sort with DataView expressions, and return a result struct whose errCode
 * carries an ErrorString value. Lookups report failure by setting the shared _lastError field,
 * which callers turn into a string with getLastErrorString straight after the failed call. Each
 * change is persisted at once by rewriting the whole XML file of the table that changed.
 */
using System;
using System.Text;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace OsaSimulator.Core
{
    /// <summary>
    /// Holds the two tables, the base directory and _lastError. Each instance keeps its own
    /// in-memory copy of the tables, so two instances on the same directory do not see each other's
    /// changes until one of them is initialized again.
    /// </summary>
    public class DFOperation
    {
        /// <summary>
        /// String codes placed in a result's errCode; getLastErrorString maps ErrorCode values onto
        /// these, and some methods assign them directly for argument, password, capacity and
        /// duplicate-name failures.
        /// </summary>
        public class ErrorString
        {
            public const string INVALID_ARGS = "InvalidArgs";
            public const string INVALID_PASSWORD = "InvalidPassword";
            public const string FOLDER_TOOMUCH = "FolderTooMuch";
            public const string FOLDER_NOTFOUND = "FolderNotFound";
            public const string FOLDER_EXISTS = "FolderExists";
            public const string FILE_EXISTS = "FileExists";
            public const string FILE_NOTFOUND = "FileNotFound";
            public const string FILE_TOOMUCH = "FileTooMuch";
            public const string HDD_ACCESSERROR = "AccessError";
            public const string UNKNOWN = "UnknownError";
        }

        /// <summary>
        /// Internal failure reasons stored in _lastError. The value 0, which _lastError holds
        /// before any failure, matches no member, so getLastErrorString turns it into UNKNOWN.
        /// </summary>
        public enum ErrorCode
        {
            HddAccessError = -1,
            FileNotFound = -2,
            InvalidPassword = -3,
            FolderNotFound = -4,
            InValidArgs = -5
        }

        /// <summary>
        /// Integer folderType arguments are cast to this enum; any value other than 1 or 2 falls
        /// into the default branches and yields INVALID_ARGS.
        /// </summary>
        public enum FolderType
        {
            System = 1,
            User = 2,
        }

        /// <summary>
        /// Directory holding both XML files, set by InitializeDF with a trailing separator so the
        /// file names can be appended directly.
        /// </summary>
        private string _baseDir = string.Empty;
        private const string BASEFOLDER = @"";

        /// <summary>
        /// File names appended to _baseDir by the read and write methods of each table.
        /// </summary>
        private const string FOLDER_INFO_FILE = "folder.xml";
        private const string FILE_INFO_FILE = "file.xml";

        private const string USER_ADMIN = "Administrator";

        private const string SYSTEM_FOLDER = "0";
        private const string USER_FOLDER = "1";

        // common element
        private const string PROPERTY = "property";
        /// <summary>
        /// Element and attribute names used by writeXmlDataElement: each value is written as a
        /// property element whose sys-name attribute holds the column name.
        /// </summary>
        private const string SYSNAME = "sys-name";

        // file parameter
        private const string FILEID = "fileId";
        /// <summary>
        /// Column names for both tables. The same strings serve as row filter and sort terms and as
        /// the sys-name attribute in the XML output, so renaming one changes the stored XML, the
        /// filters and the response format together.
        /// </summary>
        private const string FILENAME = "fileName";
        private const string FOLDERID = "folderId";
        private const string FOLDERTYPE = "folderType";
        private const string USERNAME = "userName";
        private const string CREATETIME = "createTime";
        private const string HASPASSWORD = "hasPassword";
        private const string PASSWORD = "password";
        private const string JOBTYPE = "jobType";
        private const string COLORMODE = "colorMode";
        private const string PAGENUM = "pageNum";
        private const string FILESIZE = "fileSize";
        private const string COPIES = "copies";
        private const string DUPLEX = "duplex";
        private const string FINISHING = "finishing";
        private const string FILEFORMAT = "fileFormat";
        private const string SPECIALMODE = "specialMode";
        private const string RESOLUTION = "resolution";
        private const string PUBLICPDF = "publicPDF";
        private const string THUMBNAILFILE = "thumbnailFile";
        private const string INITIAL = "initial";
        private const string FOLDERNAME = "folderName";

        /// <summary>
        /// Every file record. It is created by initializeFileInfo and rewritten to file.xml by
        /// writeFileInfo after each change.
        /// </summary>
        private DataTable _fileinfo;
        /// <summary>
        /// Every folder record, including the seeded MAIN and QUICK system folders; it is persisted
        /// by writeFolderInfo.
        /// </summary>
        private DataTable _folderinfo;

        // block for file
        #region file

        public struct CountFilesParams
        {
            public int version;
            public int folderType;
            public int folderId;
            public string password;
        }

        public struct CountFilesResult
        {
            public Boolean result;
            public int count;
            public string errCode;
        }

        /// <summary>
        /// Counts the files in one folder. The folder must exist and accept the password, which
        /// validateFolderAccess checks before any counting; on failure, result stays false and
        /// count stays 0.
        /// </summary>
        public CountFilesResult CountFiles(int version, int folderType, int folderId, string password)
        {
            CountFilesResult ret = new CountFilesResult();
    
            // validate folder access		
            if (!validateFolderAccess((FolderType)folderType, folderId, password))
            {
                ret.errCode = getLastErrorString();
                return ret;
            }

            // The filter quotes both values as strings; for folderType 1 and folderId 100000 it
            // becomes folderType = '1' AND folderId = '100000'.
            DataView nv = new DataView(_fileinfo);
            String rowFilter;
            switch ((FolderType)folderType)
            {
                case FolderType.System:
                case FolderType.User:
                    rowFilter = "folderType = '" + folderType.ToString() + "' AND folderId = '" + folderId + "'";
                    break;
                default:
                    ret.errCode = ErrorString.INVALID_ARGS;
                    return ret;
            }

            nv.RowFilter = rowFilter;
            ret.count = nv.Count;
            ret.result = true;

            return ret;
        }

        /// <summary>
        /// Upper bound of the id scans: getNewUserFolderId tries offsets 1 to 2999 and getNewFileId
        /// tries offsets 0 to 2999.
        /// </summary>
        private const int MAX_FOLDER = 3000;

        // Main and Quick folder
        const int MAIN_FOLDER_MAXFILE = 1000;
        /// <summary>
        /// getFiles and the seeding in initializeFolderInfo match folders by these names, and the
        /// ids are the fixed folderId values of the two system folders.
        /// </summary>
        const String MAIN_FOLDER_NAME = "MAIN";
        const String MAIN_FOLDER_INITIAL = "M";
        const int MAIN_FOLDER_FOLDERID = 100000;

        const int QUICK_FOLDER_MAXFILE = 1000;
        const String QUICK_FOLDER_NAME = "QUICK";
        const String QUICK_FOLDER_INITIAL = "Q";
        const int QUICK_FOLDER_FOLDERID = 200000;

        /// <summary>
        /// The user limit covers all user folders together in GetFreeSpace, but each user folder
        /// separately in getNewFileId, which filters by folderId.
        /// </summary>
        const int USER_FOLDER_MAXFILE = 1000;
        const String USER_FOLDER_NAME = "USER";

        /// <summary>
        /// First candidate ids for the scans in getNewFileId and getNewUserFolderId.
        /// </summary>
        const int FILEID_BASE = 1879048192;
        const int USER_FOLDERID_BASE = 1610612752;

        public struct GetFreeSpaceParams
        {
            public int version;
        }

        public struct GetFreeSpaceResult
        {
            public Boolean result;
            public int main;
            public int quick;
            public int user;
            public int mainArea;
            public int quickArea;
            public int userArea;
            public string errCode;
        }

        /// <summary>
        /// Reports the remaining file slots per area as the limit minus the current count; 40 files
        /// in MAIN, for example, give main = 960. The user figure counts files across every user
        /// folder. The area fields are fixed values that do not depend on stored data, and no check
        /// can fail here, so result is always true.
        /// </summary>
        public GetFreeSpaceResult GetFreeSpace(int version)
        {
            GetFreeSpaceResult ret = new GetFreeSpaceResult();

            ret.main = MAIN_FOLDER_MAXFILE - getFiles(MAIN_FOLDER_NAME);
            ret.mainArea = 1;
            ret.quick = QUICK_FOLDER_MAXFILE - getFiles(QUICK_FOLDER_NAME);
            ret.quickArea = 2;
            ret.user = USER_FOLDER_MAXFILE - getFiles(USER_FOLDER_NAME);
            ret.userArea = 1;
            ret.result = true;

            return ret;
        }

        public struct ListFilesParams
        {
            public int version;
            public int folderType;
            public int folderId;
            public string password;
            public int start;
            public int num;
            public int sortKey;
            public int sortOrder;
        }

        public struct ListFilesResult
        {
            public bool result;
            public string xmlData;
            public string errCode;
        }

        /// <summary>
        /// Maps sortKey to the column ListFiles sorts on: createTime, fileName or userName.
        /// </summary>
        public enum FileSortKey
        {
            Time = 1,
            Filename = 2,
            Username = 3,
        }

        /// <summary>
        /// Shared by ListFiles and ListFolders: 1 sorts descending and 2 ascending, and any other
        /// value is rejected with INVALID_ARGS.
        /// </summary>
        public enum SortOrder
        {
            Descending = 1,
            Asecending = 2,
        }

        public class FileInfo
        {
            public int fileId;
            public string fileName;
            public string userName;
            public DateTime createTime;
            public bool hasPassword;
            public string password;
            public string jobType;
            public string colorMode;
            public uint pageNum;
            public uint fileSize;
            public uint copies;
            public string duplex;
            public string finishing;
            public string fileFormat;
            public string specialMode;
            public string resolution;
            public bool publicPDF;
        }
            
        /// <summary>
        /// Returns one page of a folder's files as an XML string. The steps run in a fixed order:
        /// folder access check, sort key, sort order, folder filter, copy of the matching rows in
        /// sorted order, then XML output. Any bad argument returns early with errCode set and
        /// xmlData left null.
        /// </summary>
        public ListFilesResult ListFiles(
                int version,
                int folderType,
                int folderId,
                string password,
                int start,
                int num,
                int sortKey,
                int sortOrder)
        {
            ListFilesResult ret = new ListFilesResult();

			// validate folder access
            if (!validateFolderAccess((FolderType)folderType, folderId, password))
            {
                ret.errCode = getLastErrorString();
                return ret;
            }

            // The DataView sorts and filters without touching _fileinfo; enumerating it yields
            // rows in sorted, filtered order.
            DataView nv = new DataView(_fileinfo);

            //sortKey
            String colName;
            switch ((FileSortKey)sortKey)
            {
                case FileSortKey.Time:
                    colName = CREATETIME;
                    break;
                case FileSortKey.Filename:
                    colName = FILENAME;
                    break;
                case FileSortKey.Username:
                    colName = USERNAME;
                    break;
                default:
                    ret.errCode = ErrorString.INVALID_ARGS;
                    return ret;
            }

            //sortOrder
            switch ((SortOrder)sortOrder)
            {
                case SortOrder.Asecending:
                    colName = colName + " ASC";
                    break;
                case SortOrder.Descending:
                    colName = colName + " DESC";
                    break;
                default:
                    ret.errCode = ErrorString.INVALID_ARGS;
                    return ret;
            }

            // Sort takes a column name plus direction; sortKey 1 with sortOrder 1, for example,
            // gives createTime DESC.
            nv.Sort = colName;

            //rowFilter
            String rowFilter;
            switch ((FolderType)folderType)
            {
                case FolderType.System:
                case FolderType.User:
                    rowFilter = "folderType = '" + folderType.ToString() + "' AND folderId = '" + folderId + "'";
                    break;
                default:
                    ret.errCode = ErrorString.INVALID_ARGS;
                    return ret;
            }

            nv.RowFilter = rowFilter;

            // Clone copies only the schema. Importing the view's rows gives a table indexed from 0
            // in display order, which the paging loop relies on.
            DataTable _newinfo = _fileinfo.Clone();
            foreach (DataRowView drv in nv)
            {
                _newinfo.ImportRow(drv.Row);
            }

            // The reader wraps the same MemoryStream the XmlWriter writes to. The writer is
            // disposed at the end of its using block, which flushes it, and because
            // XmlWriterSettings leaves CloseOutput false by default, the stream is still open for
            // reading afterwards.
            using (MemoryStream mstream = new MemoryStream())
            using (StreamReader reader = new StreamReader(mstream))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.UTF8;
                settings.Indent = true;

                using (XmlWriter writer = XmlWriter.Create(mstream, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ListFilesResponse");
                    // start is one-based. With 25 matching rows, start 21 and num 10 give begin 20
                    // and endLimit min(30, 25) = 25, so five items are written; a start past the
                    // last row leaves the response element empty.
                    int begin = start - 1;
                    int endLimit = (begin + num) > _newinfo.Rows.Count ? _newinfo.Rows.Count : (begin + num);

                    for (int i = begin; i < endLimit; i++)
                    {
                        // Each fileItem carries only summary columns; GetFileAttributes writes the
                        // fuller set.
                        writer.WriteStartElement("fileItem");

                        writeXmlDataElement(writer, _newinfo.Rows[i], FILEID);
                        writeXmlDataElement(writer, _newinfo.Rows[i], FILENAME);
                        writeXmlDataElement(writer, _newinfo.Rows[i], USERNAME);
                        writeXmlDataElement(writer, _newinfo.Rows[i], CREATETIME);
                        writeXmlDataElement(writer, _newinfo.Rows[i], HASPASSWORD);
                        writeXmlDataElement(writer, _newinfo.Rows[i], JOBTYPE);
                        writeXmlDataElement(writer, _newinfo.Rows[i], COLORMODE);

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }

                // After writing, the stream position sits at the end, so it must be rewound or
                // ReadToEnd would return an empty string.
                mstream.Position = 0;
                ret.xmlData = reader.ReadToEnd();
                ret.result = true;
            }

            return ret;
        }

        public struct DeleteFileParams
        {
            public int version;
            public int fileId;
            public string password;
        }

        public struct DeleteFileResult
        {
            public Boolean result;
            public int fileId;
            public string errCode;
        }

        /// <summary>
        /// Removes a file record once getFileInfo confirms exactly one row with that id and a
        /// matching password, or no stored password. Delete marks the row deleted, and
        /// writeFileInfo then rewrites file.xml from the table.
        /// </summary>
        public DeleteFileResult DeleteFile(int version, int fileId, string password)
        {
            DeleteFileResult ret = new DeleteFileResult();

			DataRow dr = getFileInfo(fileId, password, true);
			if (null == dr)
            {
                ret.errCode = getLastErrorString();
                return ret;
            }

			dr.Delete();
			writeFileInfo();
			ret.result = true;
			ret.fileId = fileId;

			return ret;
        }

        public struct MoveFileParams
        {
            public int version;
            public int fileId;
            public int folderType;
            public int folderId;
            public string password;
        }

        public struct MoveFileResult
        {
            public Boolean result;
            public int fileId;
            public string errCode;
        }

        /// <summary>
        /// Moves a file by rewriting its folderType and folderId. Access is checked against the
        /// destination folder and its password. The file itself is looked up with checkPassword
        /// false, so its own password is not compared.
        /// </summary>
        public MoveFileResult MoveFile(
                int version,
                int fileId,
                int folderType,
                int folderId,
                string password)
        {
            MoveFileResult ret = new MoveFileResult();

			// validate folder access
            if (!validateFolderAccess((FolderType)folderType, folderId, password))
            {
                ret.errCode = getLastErrorString();
                return ret;
            }

            DataRow dr = getFileInfo(fileId, null, false);
            if (null == dr)
            {
                ret.errCode = getLastErrorString();
                return ret;
            }

            FolderType ft = (FolderType)folderType;
            switch (ft)
            {
                case FolderType.System:
                case FolderType.User:
                   // Stores the enum value, which matches the FolderType column type, then
                   // persists the whole table.
                   dr[FOLDERTYPE] = ft;
                   dr[FOLDERID] = folderId;
                   writeFileInfo();
                   ret.result = true;
                   ret.fileId = fileId;

                   return ret;
                default:
                   ret.errCode = ErrorString.INVALID_ARGS;
                   return ret;
                }
        }

        public struct GetFileAttributesParams
        {
            public int version;
            public int fileId;
            public string password;
        }

        public struct GetFileAttributesResult
        {
            public bool result;
            public string xmlData;
            public string errCode;
        }

        /// <summary>
        /// Returns one file's descriptive columns as XML under a GetFileAttributesResponse and
        /// fileItem pair, in the same property-element format as ListFiles. folderId, folderType,
        /// password, property and thumbnailFile are not written.
        /// </summary>
        public GetFileAttributesResult GetFileAttributes(int version, int fileId, string password)
        {
            GetFileAttributesResult ret = new GetFileAttributesResult();

            DataRow dr = getFileInfo(fileId, password, true);
            if (null == dr)
            {
                ret.errCode = getLastErrorString();
                return ret;
            }

            // Same write-then-rewind sequence as ListFiles: the writer must be disposed before
            // mstream is rewound and read.
            using (MemoryStream mstream = new MemoryStream())
            using (StreamReader reader = new StreamReader(mstream))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.UTF8;
                settings.Indent = true;

                using (XmlWriter writer = XmlWriter.Create(mstream, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("GetFileAttributesResponse");
                    writer.WriteStartElement("fileItem");

                    writeXmlDataElement(writer, dr, FILEID);
                    writeXmlDataElement(writer, dr, FILENAME);
                    writeXmlDataElement(writer, dr, USERNAME);
                    writeXmlDataElement(writer, dr, CREATETIME);
                    writeXmlDataElement(writer, dr, HASPASSWORD);
                    writeXmlDataElement(writer, dr, JOBTYPE);
                    writeXmlDataElement(writer, dr, COLORMODE);
                    writeXmlDataElement(writer, dr, PAGENUM);
                    writeXmlDataElement(writer, dr, FILESIZE);
                    writeXmlDataElement(writer, dr, COPIES);
                    writeXmlDataElement(writer, dr, DUPLEX);
                    writeXmlDataElement(writer, dr, FINISHING);
                    writeXmlDataElement(writer, dr, FILEFORMAT);
                    writeXmlDataElement(writer, dr, SPECIALMODE);
                    writeXmlDataElement(writer, dr, RESOLUTION);
                    writeXmlDataElement(writer, dr, PUBLICPDF);

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }

                mstream.Position = 0;
                ret.xmlData = reader.ReadToEnd();
                ret.result = true;
            }

            return ret;
        }

        public struct UpdateFileAttributesParams
        {
            public int version;
            public int fileId;
            public string password;
            public string newPassword;
            public string filename;
            public int property;
            public Boolean publicPDF;
        }

        public struct UpdateFileAttributesResult
        {
            public Boolean result;
            public int fileId;
            public string errCode;
        }

        /// <summary>
        /// Each argument has its own leave-unchanged value: a null newPassword keeps the password,
        /// a null or empty fileName keeps the name, and a negative property keeps the property.
        /// publicPDF has no such value and is always overwritten.
        /// </summary>
        public UpdateFileAttributesResult UpdateFileAttributes(
                int version,
                int fileId,
                string password,
                string newPassword,
                string fileName,
                int property,
                Boolean publicPDF)
        {
            UpdateFileAttributesResult ret = new UpdateFileAttributesResult();

			DataRow dr = getFileInfo(fileId, password, true);
            if (null == dr)
            {
                ret.errCode = getLastErrorString();
                return ret;
            }

			// An empty newPassword clears protection: hasPassword becomes false and the stored
			// password becomes empty, which getFileInfo then treats as having no password.
			if (newPassword != null)
            {
				dr[HASPASSWORD] = ((String.Empty == newPassword) ? false : true);
				dr[PASSWORD] = newPassword;
			}

			if (!String.IsNullOrEmpty(fileName))
            {
				dr[FILENAME] = fileName;
			}

			if (property > -1)
            {
				dr[PROPERTY] = property;
			}

			dr[PUBLICPDF] = publicPDF;

			// All of the changes above reach disk in one rewrite of file.xml.
			writeFileInfo();			

			ret.result = true;
			ret.fileId = fileId;

			return ret;
        }

        public struct GetThumbnailParams
        {
            public int version;
            public int fileId;
            public string password;
            public int page;
        }

        public struct GetThumbnailResult
        {
            public Boolean result;
            public int fileId;
            public string url;
            public string errCode;
        }

        /// <summary>
        /// Checks the file password, then returns in url the thumbnail string that createThumbnail
        /// stored when the file was created.
        /// </summary>
        public GetThumbnailResult GetThumbnail(int version, int fileId, string password, int page)
        {
            GetThumbnailResult ret = new GetThumbnailResult();

            DataRow dr = getFileInfo(fileId, password, true);
            if (null == dr)
            {
                ret.errCode = getLastErrorString();
                return ret;
            }

            ret.result = true;
            ret.fileId = fileId;
            ret.url = dr[THUMBNAILFILE].ToString();

            return ret;
        }

        public struct CreateFileParams
        {
            public int version;
            public string fileName;
            public string filePassword;
            public int folderType;
            public int folderId;
            public string folderPassword;
            public string userName;
            public string jobType;
            public string colorMode;
            public int pageNum;
            public int fileSize;
            public int copies;
            public string duplexMode;
            public string finishing;
            public string fileFormat;
            public string specialMode;
            public string resolution;
            public Boolean publicPDF;
        }

        public struct CreateFileResult
        {
            public Boolean result;
            public int fileId;
            public string errCode;
        }

        /// <summary>
        /// Adds a file record to a folder. The file password format is checked first, then the
        /// folder's existence and password, then a free file id is allocated. Nothing is stored if
        /// any step fails.
        /// </summary>
        public CreateFileResult CreateFile(
                int version,
                String fileName,
                String filePassword,
                int folderType,
                int folderId,
                String folderPassword,
                String userName,
                String jobType,
                String colorMode,
                int fileSize,
                int pageNum,
                int copies,
                String duplex,
                String finishing,
                String fileFormat,
                String specialMode,
                String resolution,
                int property,
                Boolean publicPDF)
        {
            CreateFileResult ret = new CreateFileResult();

            // isValidPassword accepts null, the empty string, or five to eight ASCII digits; any
            // other value ends the call with INVALID_PASSWORD.
            if (!isValidPassword(filePassword))
            {
                ret.errCode = ErrorString.INVALID_PASSWORD;
                return ret;
            }
            else if (!validateFolderAccess((FolderType)folderType, folderId, folderPassword))
            {
                ret.errCode = getLastErrorString();
                return ret;
            }

            // A return of -1 means either that the folder is over its limit or that no file id is
            // free, and both cases report FILE_TOOMUCH.
            int fileid = getNewFileId((FolderType)folderType, folderId);
            if (fileid > -1)
            {
                DataRow dr = _fileinfo.NewRow();

                dr[FILEID] = fileid;
                dr[FILENAME] = fileName;
                dr[FOLDERID] = folderId;
                dr[FOLDERTYPE] = (FolderType)folderType;
                // Without a file password, the password column stays DBNull; getFileInfo reads
                // that as an empty string and skips the comparison.
                if (string.IsNullOrEmpty(filePassword))
                {
                    dr[HASPASSWORD] = false;
                }
                else
                {
                    dr[HASPASSWORD] = true;
                    dr[PASSWORD] = filePassword;
                }
        
                dr[USERNAME] = userName;
                dr[JOBTYPE] = jobType;
                // The local clock time becomes the createTime that ListFiles uses for Time
                // sorting.
                dr[CREATETIME] = System.DateTime.Now;
                dr[COLORMODE] = colorMode;
                dr[PAGENUM] = pageNum;
                dr[FILESIZE] = fileSize;
                dr[COPIES] = copies;
                dr[DUPLEX] = duplex;
                dr[FINISHING] = finishing;
                dr[FILEFORMAT] = fileFormat;
                dr[SPECIALMODE] = specialMode;
                dr[RESOLUTION] = resolution;
                dr[PROPERTY] = property;
                dr[PUBLICPDF] = publicPDF;
                dr[THUMBNAILFILE] = createThumbnail(fileid);

                // The row is added to the table before writeFileInfo so that the rewrite includes
                // it.
                _fileinfo.Rows.Add(dr);
                writeFileInfo();

                ret.result = true;
                ret.fileId = fileid;
            }
            else
            {
                ret.errCode = ErrorString.FILE_TOOMUCH;
            }

            return ret;
        }

        /// <summary>
        /// Chooses the file limit for the target folder: the QUICK limit for the QUICK id, the MAIN
        /// limit for any other system folder, and the user limit otherwise. It returns -1 once the
        /// folder already holds more rows than that limit. Otherwise it scans upward from
        /// FILEID_BASE + 0 and returns the first id unused anywhere in _fileinfo, so ids are unique
        /// across all folders; if offsets 0 and 2 are taken, for example, it returns FILEID_BASE +
        /// 1. It returns -1 when all 3000 offsets are in use.
        /// </summary>
        private int getNewFileId(FolderType ft, int folderId)
        {
            int ret = -1;
            int maxfile = USER_FOLDER_MAXFILE;

            if (ft == FolderType.System)
            {
                if (folderId == QUICK_FOLDER_FOLDERID)
                {
                    maxfile = QUICK_FOLDER_MAXFILE;
                }
                else
                {
                    maxfile = MAIN_FOLDER_MAXFILE;
                }
            }

            DataView nv = new DataView(_fileinfo);
            // The cast to int puts the numeric type value into the filter rather than the enum
            // name.
            nv.RowFilter = "folderType = '" + (int)ft + "' AND folderId = '" + folderId + "'";
            if (nv.Count > maxfile)
            {
                return ret;
            }
            for (int i = 0; i < MAX_FOLDER; i++)
            {
	            int serchid = FILEID_BASE + i;
                string rowFilter = string.Format("fileId={0}", serchid);
                DataRow[] rows = _fileinfo.Select(rowFilter);

		        if (rows.Length == 0)
		        {
			        ret = serchid;
			        break;
		        }
	        }

	        return ret;
        }

        /// <summary>
        /// Looks up one file by id and returns its row, or returns null after setting _lastError:
        /// FileNotFound for no match, HddAccessError for duplicate ids, and InvalidPassword for a
        /// mismatch. The password is accepted when checkPassword is false, when the stored password
        /// is null or empty, or when it equals the given one exactly.
        /// </summary>
        private DataRow getFileInfo(int fileId, string password, bool checkPassword)
        {
            DataRow ret = null;
    
	        DataRow[] rows = _fileinfo.Select("fileId= '" + fileId + "'");
	        if (rows.Length == 0)
	        {
		        _lastError = ErrorCode.FileNotFound;
	        }
	        else if (1 != rows.Length)
	        {
		        _lastError = ErrorCode.HddAccessError;
	        }
	        else
	        {
		        String pass;
				// A DBNull password converts to an empty string here, so a file created without a
				// password opens with any password argument.
				pass = rows[0][PASSWORD].ToString();
                if (!checkPassword || String.IsNullOrEmpty(pass) || (pass == password))
		        {
			        ret = rows[0];
		        }
		        else
		        {
			        _lastError = ErrorCode.InvalidPassword;
		        }
	        }
	    
	        return ret;
        }

        /// <summary>
        /// Rewrites file.xml in full from the current table. A copy goes into the DataSet because a
        /// DataTable can belong to only one DataSet; adding _fileinfo itself would tie it to the
        /// first DataSet and make the next call throw. The DataSet name becomes the XML root
        /// element.
        /// </summary>
        private void writeFileInfo()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(_baseDir + FILE_INFO_FILE, settings))
            {
                DataSet ds = new DataSet("FileInfos");
                ds.Tables.Add(_fileinfo.Copy());
                ds.WriteXml(writer);
            }
        }
		
		/// <summary>
		/// Counts the files in a named area: MAIN and QUICK by their system folder ids, and USER
		/// across every user folder. Any other name gives 0.
		/// </summary>
		private int getFiles(string folder)
        {
			int ret;

			DataView nv = new DataView(_fileinfo);
			
            switch (folder)
            {
                case MAIN_FOLDER_NAME:
				    nv.RowFilter = "folderType = '" + (int)FolderType.System + "' AND folderId = '" + MAIN_FOLDER_FOLDERID + "'";
                    break;
                case QUICK_FOLDER_NAME:
                    nv.RowFilter = "folderType = '" + (int)FolderType.System + "' AND folderId = '" + QUICK_FOLDER_FOLDERID + "'";
                    break;
                case USER_FOLDER_NAME:
                    nv.RowFilter = "folderType = '" + (int)FolderType.User + "'";
                    break;
                default:
				    return 0;
			}

            ret = nv.Count;
			
			return ret;
	    }

        /// <summary>
        /// Returns a fixed string that is stored in the thumbnailFile column and later handed back
        /// by GetThumbnail.
        /// </summary>
        private string createThumbnail(int fileId)
        {
            return "http://localhost:10080/mfpdocfiling/thumb/1.png";
        }

        /// <summary>
        /// Replaces _fileinfo with a new table and declares its typed columns, then loads file.xml
        /// if it exists, so the stored values fill those columns. The table name stays fileInfo to
        /// match the row element name that writeFileInfo writes.
        /// </summary>
        private void initializeFileInfo()
        {
            _fileinfo = new DataTable();
            _fileinfo.TableName = "fileInfo";

            _fileinfo.Columns.Add(FILEID, typeof(int));
            _fileinfo.Columns.Add(FILENAME, typeof(string));
            _fileinfo.Columns.Add(FOLDERID, typeof(int));
            _fileinfo.Columns.Add(FOLDERTYPE, typeof(FolderType));
            _fileinfo.Columns.Add(USERNAME, typeof(string));
            _fileinfo.Columns.Add(CREATETIME, typeof(DateTime));
            _fileinfo.Columns.Add(HASPASSWORD, typeof(Boolean));
            _fileinfo.Columns.Add(PASSWORD, typeof(string));
            _fileinfo.Columns.Add(JOBTYPE, typeof(string));
            _fileinfo.Columns.Add(COLORMODE, typeof(string));
            _fileinfo.Columns.Add(PAGENUM, typeof(int));
            _fileinfo.Columns.Add(FILESIZE, typeof(int));
            _fileinfo.Columns.Add(COPIES, typeof(int));
            _fileinfo.Columns.Add(DUPLEX, typeof(string));
            _fileinfo.Columns.Add(FINISHING, typeof(string));
            _fileinfo.Columns.Add(FILEFORMAT, typeof(string));
            _fileinfo.Columns.Add(SPECIALMODE, typeof(string));
            _fileinfo.Columns.Add(RESOLUTION, typeof(string));
            _fileinfo.Columns.Add(PROPERTY, typeof(int));
            _fileinfo.Columns.Add(PUBLICPDF, typeof(Boolean));
            _fileinfo.Columns.Add(THUMBNAILFILE, typeof(string));

            if (File.Exists(_baseDir + FILE_INFO_FILE))
            {
                try
                {
                    _fileinfo.ReadXml(_baseDir + FILE_INFO_FILE);
                }
                catch (InvalidOperationException)
                {
                    throw;
                }
            }
        }

        #endregion

        // block for folder
        #region folder		

        public struct CountFoldersParams
        {
            public int version;
            public int folderType;
            public string initial;
        }

        public struct CountFoldersResult
        {
            public Boolean result;
            public int count;
            public string errCode;
        }

        /// <summary>
        /// Counts folders of one type. System folders are counted with no other filter. User
        /// folders are filtered by a prefix match on initial; initial A, for example, builds
        /// initial LIKE 'A*', which matches A and AB. A null initial puts nothing before the
        /// wildcard. No folder password is needed.
        /// </summary>
        public CountFoldersResult CountFolders(int version, int folderType, string initial)
        {
            CountFoldersResult ret = new CountFoldersResult();
    
            DataView nv = new DataView(_folderinfo);
            String rowFilter = string.Empty;
            switch ((FolderType)folderType)
            {
                case FolderType.System:
                    rowFilter = "folderType = '" + folderType.ToString() + "'";
                    break;
                case FolderType.User:
                    // escapeFilterValue doubles any quotes so the value stays inside the quoted
                    // literal of the filter.
                    rowFilter = "folderType = '" + folderType.ToString() + "' AND initial LIKE '" + escapeFilterValue(initial) + "*'";
                    break;
                default:
                    ret.errCode = ErrorString.INVALID_ARGS;
                    return ret;
            }

            nv.RowFilter = rowFilter;

            ret.result = true;
            ret.count = nv.Count;
    
            return ret;
        }

        public struct ListFoldersParams
        {
            public int version;
            public int folderType;
            public string initial;
            public int start;
            public int num;
            public int sortKey;
            public int sortOrder;
        }

        public struct ListFoldersResult
        {
            public Boolean result;
            public String xmlData;
            public String errCode;
        }

        public enum FolderSortKey
        {
            Foldername = 1,
            Username = 2
        }

        public class FolderInfo
        {
            public FolderType folderType;
            public int folderId;
            public string folderName;
            public string initial;
            public DateTime createTime;
            public string userName;
            public Boolean hasPassword;
            public string password;
        }

        /// <summary>
        /// Follows the same flow as ListFiles, but over _folderinfo and without a password check:
        /// filter by type (plus the initial prefix for user folders), sort by folder or user name,
        /// copy the sorted rows, then write one page of folderItem elements.
        /// </summary>
        public ListFoldersResult ListFolders(
                int version,
                int folderType,
                string initial,
                int start,
                int num,
                int sortKey,
                int sortOrder)
        {
            ListFoldersResult ret = new ListFoldersResult();

            DataView nv = new DataView(_folderinfo);

            //rowFilter
		    String rowFilter = string.Empty;
		    switch ((FolderType)folderType)
		    {
			    case FolderType.System:
				    rowFilter = "folderType = '" + folderType.ToString() + "'";
				    break;
			    case FolderType.User:
				    rowFilter = "folderType = '" + folderType.ToString() + "' AND initial LIKE '" + escapeFilterValue(initial)  + "*'";
                    break;
			    default:
                    ret.errCode = ErrorString.INVALID_ARGS;
				    return ret;
		    }

            nv.RowFilter = rowFilter;

		    //sortKey
            String colName;
		    switch ((FolderSortKey)sortKey)
		    {
			    case FolderSortKey.Foldername:
				    colName = FOLDERNAME;
                    break;
			    case FolderSortKey.Username:
				    colName = USERNAME;
                    break;
			    default:
                    ret.errCode = ErrorString.INVALID_ARGS;
				    return ret;
		    }

            switch ((SortOrder)sortOrder)
            {
                case SortOrder.Asecending:
                    colName = colName + " ASC";
                    break;
                case SortOrder.Descending:
                    colName = colName + " DESC";
                    break;
                default:
                    ret.errCode = ErrorString.INVALID_ARGS;
                    return ret;
            }

            nv.Sort = colName;

            DataTable _newinfo = _folderinfo.Clone();
            foreach (DataRowView drv in nv)
            {
                _newinfo.ImportRow(drv.Row);
            }

            // Clamping num to the row count also keeps begin + num from overflowing when a very
            // large num is passed.
            if (num > _newinfo.Rows.Count)
            {
                num = _newinfo.Rows.Count;
            }

            using (MemoryStream mstream = new MemoryStream())
            using (StreamReader reader = new StreamReader(mstream))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.UTF8;
                settings.Indent = true;

                using (XmlWriter writer = XmlWriter.Create(mstream, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ListFoldersResponse");
                    // Paging works as in ListFiles: start is one-based and endLimit stops at the
                    // last row.
                    int begin = start - 1;
                    int endLimit = (begin + num) > _newinfo.Rows.Count ? _newinfo.Rows.Count : (begin + num);

                    for (int i = begin; i < endLimit; i++)
                    {
                        writer.WriteStartElement("folderItem");

                        // folderType is written as the enum name, because getValueString falls
                        // through to ToString for enum values.
                        writeXmlDataElement(writer, _newinfo.Rows[i], FOLDERTYPE);
                        writeXmlDataElement(writer, _newinfo.Rows[i], FOLDERID);
                        writeXmlDataElement(writer, _newinfo.Rows[i], INITIAL);
                        writeXmlDataElement(writer, _newinfo.Rows[i], FOLDERNAME);
                        writeXmlDataElement(writer, _newinfo.Rows[i], USERNAME);
                        writeXmlDataElement(writer, _newinfo.Rows[i], HASPASSWORD);

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }

                mstream.Position = 0;
                ret.xmlData = reader.ReadToEnd();
                ret.result = true;
            }

            return ret;
		}

        public struct CreateFolderParams
        {
            public int version;
            public string folderName;
            public string password;
            public string initial;
        }

        public struct CreateFolderResult
        {
            public Boolean result;
            public int folderId;
            public string errCode;
        }

        /// <summary>
        /// Creates a user folder. The checks run in order: password format, then name uniqueness
        /// among user folders, then id allocation. Each can fail, returning INVALID_PASSWORD,
        /// FOLDER_EXISTS or FOLDER_TOOMUCH. The owner is always the fixed administrator name, and
        /// system folders are never created here.
        /// </summary>
        public CreateFolderResult CreateFolder(
                int version,
                string folderName,
                string password,
                string initial)
        {
            CreateFolderResult ret = new CreateFolderResult();

            if (!isValidPassword(password))
            {
                ret.errCode = ErrorString.INVALID_PASSWORD;
                return ret;
            }
            else if (isUserFolderNameExists(folderName))
            {
                ret.errCode = ErrorString.FOLDER_EXISTS;
                return ret;
            }

            // A return of -1 means every user folder id from offset 1 to 2999 is taken.
            int folderid = getNewUserFolderId();

            if (folderid > -1)
            {
                DataRow dr = _folderinfo.NewRow();

                dr[FOLDERTYPE] = FolderType.User;
                dr[FOLDERNAME] = folderName;
                if (string.IsNullOrEmpty(password))
                {
                    dr[HASPASSWORD] = false;
                }
                else
                {
                    dr[HASPASSWORD] = true;
                    dr[PASSWORD] = password;
                }

                // initial is stored as given; CountFolders and ListFolders match it by prefix.
                dr[INITIAL] = initial;
                dr[USERNAME] = USER_ADMIN;
                dr[CREATETIME] = System.DateTime.Now;
                dr[FOLDERID] = folderid;

                _folderinfo.Rows.Add(dr);
                writeFolderInfo();

                ret.result = true;
                ret.folderId = folderid;
            }
            else
            {
                ret.errCode = ErrorString.FOLDER_TOOMUCH;
            }

            return ret;
        }

        public struct DeleteFolderParams
        {
            public int version;
            public int folderId;
            public string password;
        }

        public struct DeleteFolderResult
        {
            public Boolean result;
            public int folderId;
            public string errCode;
        }

        /// <summary>
        /// Deletes a user folder together with its files. The folder is looked up as a user folder
        /// with a password check, so MAIN and QUICK cannot be reached this way. The files are
        /// marked deleted and file.xml is rewritten before the folder row is removed and folder.xml
        /// is rewritten.
        /// </summary>
        public DeleteFolderResult DeleteFolder(int version, int folderId, string password)
        {
            DeleteFolderResult ret = new DeleteFolderResult();

	        DataRow dr = getFolderInfo(FolderType.User, folderId, password, true);
	        if(null == dr)
            {
                ret.errCode = getLastErrorString();
		        return ret;
	        }

	        // Select returns an array, so deleting rows inside the loop does not disturb the
	        // enumeration.
	        foreach (DataRow fr in _fileinfo.Select("folderType = '" + (int)FolderType.User + "' AND folderId = '" + folderId + "'"))
	        {
	            fr.Delete();
	        }
	        writeFileInfo();
	        dr.Delete();
	        writeFolderInfo();
	        ret.result = true;
	        ret.folderId = folderId;

	        return ret;
        }

        public struct UpdateFolderAttributesParams
        {
            public int version;
            public int folderId;
            public string password;
            public string newPassword;
            public string folderName;
            public string initial;
        }

        public struct UpdateFolderAttributesResult
        {
            public Boolean result;
            public int folderId;
            public string errCode;
        }

        /// <summary>
        /// Follows the same rules as UpdateFileAttributes: a null newPassword keeps the password,
        /// an empty one clears it and sets hasPassword false, and a null or empty name or initial
        /// leaves that field unchanged.
        /// </summary>
        public UpdateFolderAttributesResult UpdateFolderAttributes(
                int version,
                int folderId,
                string password,
                string newPassword,
                string folderName,
                string initial)
        {
            UpdateFolderAttributesResult ret = new UpdateFolderAttributesResult();

	        DataRow dr = getFolderInfo(FolderType.User, folderId, password, true);
	        if (null == dr)
            {
                ret.errCode = getLastErrorString();
		        return ret;
	        }
    
            if (newPassword != null )
            {
                dr[HASPASSWORD] = ((String.Empty != newPassword) ? true : false);
                dr[PASSWORD] = newPassword;
            }

            if (!String.IsNullOrEmpty(folderName))
            {
                dr[FOLDERNAME] = folderName;
            }

            if (!String.IsNullOrEmpty(initial))
            {
                dr[INITIAL] = initial;
            }

	        writeFolderInfo();

	        ret.result = true;
	        ret.folderId = folderId;
	    
	        return ret;
        }

        /// <summary>
        /// Returns the first free id from USER_FOLDERID_BASE + 1 up to + 2999 among user folders,
        /// or -1 if all are taken. With +1 and +2 present, for example, it returns +3 even if +5
        /// also exists. The copy in newinfo holds only user folders, so system folder ids never
        /// block a value.
        /// </summary>
        private int getNewUserFolderId()
        {
            int ret = -1;

            DataView nv = new DataView(_folderinfo);
            String rowFilter = "folderType = '" + (int)FolderType.User + "'";

            nv.RowFilter = rowFilter;
            nv.Sort = "folderId ASC";

            DataTable newinfo = _folderinfo.Clone();
            foreach (DataRowView drv in nv)
            {
                newinfo.ImportRow(drv.Row);
            }

            // 利用可能なフォルダIDを探す
            for (int i = 1; i < MAX_FOLDER; i++)
            {
                DataRow[] rows = newinfo.Select(string.Format("folderId={0}",USER_FOLDERID_BASE + i));
                if (rows.Length == 0)
                {
                    ret = USER_FOLDERID_BASE + i;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// True only when exactly one user folder has this exact name; the name is escaped so that
        /// quotes in it do not break the filter.
        /// </summary>
        private bool isUserFolderNameExists(string foldername)
        {
            bool ret = false;

            DataRow[] rows = _folderinfo.Select("folderType= '" + (int)FolderType.User + "' AND folderName= '" + escapeFilterValue(foldername) + "'");
	        if (rows.Length == 1)
            {
		        ret = true;
	        }

	        return ret;
        }

        /// <summary>
        /// Returns the matching folder row, or null with _lastError set: FolderNotFound,
        /// HddAccessError for duplicate rows, InvalidPassword, or InValidArgs for an unknown type.
        /// System folders are returned without any password comparison. User folders need
        /// checkPassword false, an empty stored password, or an exact match.
        /// </summary>
        private DataRow getFolderInfo(FolderType folderType, int folderId, string password, bool checkPassword)
        {
            DataRow ret = null;
            DataRow[] rows;

	        switch (folderType)
	        {
		        case FolderType.System:
                case FolderType.User:
			        if (folderType == FolderType.User && !isValidPassword(password))
                    {
				        _lastError = ErrorCode.InvalidPassword;
			        }

			        rows = _folderinfo.Select("folderType='" + (int)folderType + "' AND folderId= '" + folderId + "'");
			        if (rows.Length == 0)
                    {
				        _lastError = ErrorCode.FolderNotFound;
			        }
			        else if (1 != rows.Length)
                    {
				        _lastError = ErrorCode.HddAccessError;
			        }
			        else
                    {
						String pass;
						pass = rows[0][PASSWORD].ToString();
						if((folderType == FolderType.System) || !checkPassword || String.IsNullOrEmpty(pass) || (pass == password))
						{
							ret = rows[0];
						}
						else
						{
							_lastError = ErrorCode.InvalidPassword;	
						}
			        }

			        break;

		        default:
			        _lastError = ErrorCode.InValidArgs;
			        break;
	        }

	        return ret;
        }

        /// <summary>
        /// Performs the same whole-file rewrite as writeFileInfo, for folder.xml; this is also when
        /// the seeded MAIN and QUICK rows first reach disk.
        /// </summary>
        private void writeFolderInfo()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            using (XmlWriter writer = XmlWriter.Create(_baseDir + FOLDER_INFO_FILE, settings))
            {
                DataSet ds = new DataSet("FolderInfos");
                ds.Tables.Add(_folderinfo.Copy());
                ds.WriteXml(writer);
            }
        }

        private bool isFolderIdExist(FolderType folderType, int folderId)
        {
            bool ret = false;
            DataRow[] rows;

	        switch (folderType)
	        {
		        case FolderType.System:
                case FolderType.User:
					rows = _folderinfo.Select("folderType= '" + folderType.ToString() + "' AND folderId= '" + folderId.ToString() + "'");
					if ((rows.Length != 0) && (rows.Length == 1))
                    {
						ret = true;
					}
					break;
                    
		        default:
			        break;
	        }

	        return ret;
        }

        /// <summary>
        /// Used by the file operations to check a folder: it returns true when getFolderInfo finds
        /// the folder and accepts the password. On false, _lastError already holds the reason for
        /// getLastErrorString.
        /// </summary>
        private bool validateFolderAccess(FolderType folderType, int folderId, string password)
        {
            bool ret = false;

	        DataRow dr = getFolderInfo(folderType, folderId, password, true);
	        if (null != dr)
            {
		        ret = true;
	        }

	        return ret;
        }

        /// <summary>
        /// Builds the folder table, loads folder.xml if it exists, then makes sure the MAIN and
        /// QUICK system folders exist, matching them by name. The seeded rows stay in memory only
        /// until the next writeFolderInfo call.
        /// </summary>
        private void initializeFolderInfo()
        {
            _folderinfo = new DataTable();
            _folderinfo.TableName = "folderInfo";

            _folderinfo.Columns.Add(FOLDERTYPE, typeof(FolderType));
            _folderinfo.Columns.Add(FOLDERID, typeof(int));
            _folderinfo.Columns.Add(FOLDERNAME, typeof(string));
            _folderinfo.Columns.Add(INITIAL, typeof(string));
            _folderinfo.Columns.Add(CREATETIME, typeof(DateTime));
            _folderinfo.Columns.Add(HASPASSWORD, typeof(Boolean));
            _folderinfo.Columns.Add(PASSWORD, typeof(string));
            _folderinfo.Columns.Add(USERNAME, typeof(string));

            if (File.Exists(_baseDir + FOLDER_INFO_FILE))
            {
                try
                {
                    _folderinfo.ReadXml(_baseDir + FOLDER_INFO_FILE);
                }
                catch (InvalidOperationException)
                {
                    throw;
                }
            }

            // The check runs after loading so that a saved file already holding MAIN does not get
            // a second row, which would make getFolderInfo report HddAccessError for that id.
            DataRow[] rows = _folderinfo.Select("folderType= '" + (int)FolderType.System + "' AND folderName= 'MAIN'");
            if (rows.Length < 1)
            {
                DataRow dr = _folderinfo.NewRow();

                dr[FOLDERTYPE] = FolderType.System;
                dr[FOLDERID] = MAIN_FOLDER_FOLDERID;
                dr[FOLDERNAME] = MAIN_FOLDER_NAME;
                dr[INITIAL] = MAIN_FOLDER_INITIAL;
                dr[CREATETIME] = System.DateTime.Now;
				dr[HASPASSWORD] = false;
				dr[PASSWORD] = String.Empty;
                dr[USERNAME] = USER_ADMIN;

                _folderinfo.Rows.Add(dr);
            }

            rows = _folderinfo.Select("folderType= '" + (int)FolderType.System + "' AND folderName= 'QUICK'");
            if (rows.Length < 1)
            {
                DataRow dr = _folderinfo.NewRow();

                dr[FOLDERTYPE] = FolderType.System;
                dr[FOLDERID] = QUICK_FOLDER_FOLDERID;
                dr[FOLDERNAME] = QUICK_FOLDER_NAME;
                dr[INITIAL] = QUICK_FOLDER_INITIAL;
                dr[CREATETIME] = System.DateTime.Now;
				dr[HASPASSWORD] = false;
				dr[PASSWORD] = String.Empty;
                dr[USERNAME] = USER_ADMIN;

                _folderinfo.Rows.Add(dr);
            }
        }

        #endregion

        #region ctor and some util method

        /// <summary>
        /// All setup happens in InitializeDF, so the object is ready once constructed.
        /// </summary>
        public DFOperation(String dirname)
        {
            InitializeDF(dirname);
        }

        /// <summary>
        /// Sets the base directory, creates it if it is missing, and rebuilds both tables from
        /// their XML files. Calling it again discards the in-memory tables and reloads them from
        /// disk, which resetDF relies on.
        /// </summary>
        public void InitializeDF(string dirname)
        {
            _baseDir = dirname + Path.DirectorySeparatorChar;

            if (string.IsNullOrEmpty(BASEFOLDER))
            {
                _baseDir += Path.DirectorySeparatorChar;
            }

            // Creating the directory up front lets the later writes open their files without a
            // missing-path error.
            if (!Directory.Exists(_baseDir))
            {
                Directory.CreateDirectory(_baseDir);
            }

            initializeFileInfo();
            initializeFolderInfo();
        }

        #endregion

        /// <summary>
        /// Writes one column as a property element whose sys-name attribute is the column name and
        /// whose text is the formatted value. WriteFullEndElement forces a separate end tag, so
        /// empty values still produce an open and close tag pair rather than a self-closing
        /// element.
        /// </summary>
        private void writeXmlDataElement(XmlWriter writer, DataRow dr, string name)
        {
            writer.WriteStartElement(PROPERTY);

            writer.WriteAttributeString(SYSNAME, name);
            writer.WriteString(getValueString(dr, name));

            writer.WriteFullEndElement();
        }

        /// <summary>
        /// Formats a cell for XML: booleans as lower-case true or false, DateTime with the
        /// yyyy-MM-ddTHH:mm:sszzzz pattern, which includes the UTC offset, and everything else
        /// through ToString, so DBNull becomes an empty string and enum values become their names.
        /// </summary>
        private string getValueString(DataRow dr, string name)
        {
            string ret = null;

            if (dr[name] is bool)
            {
                ret = dr[name].ToString().ToLower();
            }
            else if (dr[name] is DateTime)
            {
                ret = ((DateTime)dr[name]).ToString("yyyy-MM-ddTHH:mm:sszzzz");
            }
            else
            {
                ret = dr[name].ToString();
            }

            return ret;
        }

        /// <summary>
        /// Doubles single quotes for DataTable filter literals, so a'b becomes a''b; null passes
        /// through as null.
        /// </summary>
        private static string escapeFilterValue(string value)
        {
            return (value == null) ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Deletes both XML files, then re-runs InitializeDF with a directory derived from
        /// _baseDir, so the tables come back empty apart from the reseeded MAIN and QUICK folders.
        /// </summary>
        public void resetDF()
        {
            File.Delete(_baseDir + FILE_INFO_FILE);
            File.Delete(_baseDir + FOLDER_INFO_FILE);
            InitializeDF(Directory.GetParent(_baseDir).FullName);
        }

        /// <summary>
        /// Shared failure reason, written by getFileInfo and getFolderInfo and read by
        /// getLastErrorString. It is never reset, so it must be read right after the call that
        /// failed, or it may describe an older failure.
        /// </summary>
        private ErrorCode _lastError;
        /// <summary>
        /// Maps _lastError to its ErrorString; any value without a case, including the initial 0,
        /// yields UNKNOWN.
        /// </summary>
        private String getLastErrorString()
        {
	        string ret = ErrorString.UNKNOWN;

	        switch(_lastError)
	        {
		        case ErrorCode.HddAccessError:
			        ret = ErrorString.HDD_ACCESSERROR;
			        break;
		        case ErrorCode.FileNotFound:
			        ret = ErrorString.FILE_NOTFOUND;
			        break;
		        case ErrorCode.InvalidPassword:
			        ret = ErrorString.INVALID_PASSWORD;
			        break;
		        case ErrorCode.FolderNotFound:
			        ret = ErrorString.FOLDER_NOTFOUND;
			        break;
		        case ErrorCode.InValidArgs:
			        ret = ErrorString.INVALID_ARGS;
			        break;
	        }

	        return ret;
        }

        /// <summary>
        /// Accepts null (no password given), the empty string, or five to eight characters that are
        /// all '0' to '9'. For example, 12345 and 12345678 pass, while 1234, 123456789 and 12a45
        /// fail. The empty string passes because the digit loop never runs and isDigit stays true.
        /// </summary>
        private bool isValidPassword(string password)
        {
            bool ret = false;

            if (password == null)
            {
                ret = true;
            }
            else if ((password.Length == 0) ||
                     ((5 <= password.Length) && (password.Length <= 8)))
            {
                bool isDigit = true;

                for (int i = 0; i < password.Length; i++)
                {
                    if (password[i] < '0' || '9' < password[i])
                    {
                        isDigit = false;
                        break;
                    }
                }

                if (isDigit)
                {
                    ret = true;
                }
            }
            return ret;
        }


    }
}
