namespace OsaSimulator.Utility
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using log4net;
    /// <summary>
    /// Base class for transporters that send or receive files.
    /// </summary>
    public abstract class FileTransporter
    {
        /// <summary>
        /// Backing field for TransferType, a free-form label held by the base class; it starts out
        /// null.
        /// </summary>
        private string _transferType;
        public abstract bool SendFile(string source, string destination);  
        public abstract bool ReceiveFile(string fileName, string url);
        public abstract void Close();

        protected FileTransporter()
        {
        }

        public string TransferType
        {
            get { return _transferType; }
            set { _transferType = value; }
        }
    }

	/// <summary>
	/// The FTPFileTransporter class.
    /// Opens an FTP connection to send files.  Start by calling the
    /// Open(String, String, String, String, Boolean, Boolean) method.
	/// </summary>
    public class FTPFileTransporter: FileTransporter
    {
        private const string Agent = "OpenSystems/1.0";
        /// <summary>
        /// The single request shared by Open, SendFile, DeleteFile and Close; it stays null until
        /// Open succeeds, so SendFile and DeleteFile need Open to have run first, while Close
        /// checks for null.
        /// </summary>
        FtpWebRequest reqFTP = null;

        /// <summary>
        /// One logger for the class, named after FTPFileTransporter through the declaring type of
        /// the static initializer.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void Open(string serverIP, string userName, string password, string destination, bool enableSsl, bool keepAlive)
        {
            if (log.IsInfoEnabled) {
                log.Info("FTPFileTransporter::Open() Begin");
            }

            try 
            {
                string uri;
	            
                uri = "ftp://" + serverIP + "/" + destination;

                reqFTP = (FtpWebRequest) FtpWebRequest.Create(new System.Uri(uri));
                // An empty proxy makes the request connect directly instead of through any
                // configured proxy.
                reqFTP.Proxy = GlobalProxySelection.GetEmptyWebProxy();
                reqFTP.EnableSsl = enableSsl;

                // A null user name or password falls back to anonymous login with the fixed
                // password "password"; empty strings are passed through unchanged.
                if (userName == null) { userName = "anonymous"; }
                if (password == null) { password = "password"; }

                reqFTP.Credentials = new NetworkCredential(userName, password);
                reqFTP.KeepAlive = keepAlive;
                // Binary mode sends the file's bytes unaltered, with no line-ending conversion.
                reqFTP.UseBinary = true;
                reqFTP.Method = "STOR";
                // UsePassive false selects active mode, where the server opens the data connection
                // back to this host.
                reqFTP.UsePassive = false;
            } catch (System.ArgumentNullException aEx) {
                if (log.IsErrorEnabled) {
                    log.Error(aEx.Message, aEx);
                }
                // throw; rethrows the same exception with its stack trace intact, so logging here
                // does not change what the caller sees.
                throw;
            } catch (System.NotSupportedException nsEx) {
                if (log.IsErrorEnabled) {
                    log.Error(nsEx.Message, nsEx);
                }
                throw;
            } catch (System.Security.SecurityException sEx) {
                if (log.IsErrorEnabled) {
                    log.Error(sEx);
                }
                throw;
            }
            if (log.IsInfoEnabled) {
                log.Info("FTPFileTransporter::Open() End");
            }
        }

        /// <summary>
        /// Moves a file to a different directory.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="destination">Destination of the file.</param>
        public static void MoveToDir(string fileName, string destination)
        {
            if (log.IsInfoEnabled) {
                log.Info("FTPFileTransporter::MoveToDir() Begin");
            }
            // Exceptions not listed below, such as a plain IOException when the target file
            // already exists, pass through without being logged.
            try 
            {
                // MoveTo works on the local file system, not on the FTP server, and destination
                // must be the full new file path.
                FileInfo fi = new FileInfo(fileName);
                fi.MoveTo(destination);
            } catch (System.ArgumentException argEx) {
                if (log.IsErrorEnabled) {
                    log.Error(argEx.Message, argEx);
                }
                throw;
            } catch (System.NotSupportedException nsEx) {
                if (log.IsErrorEnabled) {
                    log.Error(nsEx.Message, nsEx);
                }
                throw;
            } catch (System.IO.DirectoryNotFoundException dnfEx) {
                if (log.IsErrorEnabled) {
                    log.Error(dnfEx.Message, dnfEx);
                }
                throw;
            } catch (System.IO.FileNotFoundException fnfEx) {
                if (log.IsErrorEnabled) {
                    log.Error(fnfEx.Message, fnfEx);
                }
                throw;
            } catch (System.IO.PathTooLongException pathEx) {
                if (log.IsErrorEnabled) {
                    log.Error(pathEx.Message, pathEx);
                }
                throw;
            } catch (System.UnauthorizedAccessException uaEx) {
                if (log.IsErrorEnabled) {
                    log.Error(uaEx.Message, uaEx);
                }
                throw;
            }
            if (log.IsInfoEnabled) {
                log.Info("FTPFileTransporter::MoveToDir() End");
            }
        }

        /// <summary>
        /// Uploads a file to the FTP server.
        /// </summary>
        /// <param name="source">Source filename to be uploaded.</param>
        /// <param name="destination">Destination name and path to use.</param>
        /// <returns>True if the file is uploaded successfully.</returns>
        override
        public bool SendFile(string source, string destination)
        {
            // Stays false unless the whole file reaches the request stream; failures before that
            // throw instead of returning false.
            bool status = false;
            if (log.IsInfoEnabled) {
                log.Info("FTPFileTransporter::SendFile() Begin");
            }
            try 
            {
                // With a 2048-byte buffer, a 5000-byte file goes out as writes of 2048, 2048 and
                // 904 bytes, and the loop ends when Read returns 0.
                int buffLength = 2048;
                byte[] buff = new byte[buffLength];
                int contentLen;

                using (FileStream fs = new FileStream(source, FileMode.Open)) 
                {
                    // The method is set back to STOR because DeleteFile switches this same shared
                    // request to DELE.
                    reqFTP.Method = "STOR";
                    // Disposing the request stream ends the upload data before the response is
                    // requested below.
                    using (Stream strm = reqFTP.GetRequestStream()) 
                    {
                        contentLen = fs.Read(buff, 0, buffLength);
                        while (0 != contentLen) 
                        {
                            strm.Write(buff, 0, contentLen);
                            contentLen = fs.Read(buff, 0, buffLength);
                        }
                    }
                    status = true;
                }
            } catch (System.NotSupportedException nsEx) {
                if (log.IsErrorEnabled) {
                    log.Error(nsEx.Message, nsEx);
                }
                throw;
            } catch (System.ArgumentNullException aEx) {
                if (log.IsErrorEnabled) {
                    log.Error(aEx.Message, aEx);
                }
                throw;
            } catch (System.ArgumentOutOfRangeException outOfRangeEx) {
                if (log.IsErrorEnabled) {
                    log.Error(outOfRangeEx.Message, outOfRangeEx);
                }
                throw;
            } catch (System.IO.IOException ioEx) {
                if (log.IsErrorEnabled) {
                    log.Error(ioEx.Message, ioEx);
                }
                throw;
            } catch (System.ObjectDisposedException objEx) {
                if (log.IsErrorEnabled) {
                    log.Error(objEx.Message, objEx);
                }
                throw;
            } catch (System.Net.ProtocolViolationException protocolEx) {
                if (log.IsErrorEnabled) {
                    log.Error(protocolEx.Message, protocolEx);
                }
                throw;
            } catch (System.Net.WebException webEx) {
                if (log.IsErrorEnabled) {
                    log.Error(webEx.Message, webEx);
                }
                throw;
            }
            if (log.IsInfoEnabled) {
                log.Info("FTPFileTransporter::SendFile() End");
            }

            // The response completes the STOR command. Because it is requested outside the try, a
            // WebException from it reaches the caller without being logged.
            FtpWebResponse response = (FtpWebResponse) reqFTP.GetResponse();
            response.Close();

            return status;
        }

        /// <summary>
        /// Deletes a file from the FTP server.
        /// </summary>
        /// <returns>True if the server reports the file as deleted.</returns>
        public bool DeleteFile()
        {
            try 
            {
                // Switches the shared request to DELE, which targets the file at the URI built in
                // Open.
                reqFTP.Method = "DELE";
                FtpWebResponse response = (FtpWebResponse) reqFTP.GetResponse();
                FtpStatusCode statusCode = response.StatusCode;
                response.Close();
                // Only FtpStatusCode.FileActionOK (250) counts as success; any other status
                // returns false.
                if (statusCode == FtpStatusCode.FileActionOK)
                {
                    return true;
                }
                return false;
            } catch (WebException ) {
            }
            // A WebException, such as the server refusing the delete, is swallowed and reported as
            // false; other exception types still propagate.
            return false;
	    }

        /// <summary>
        /// Receiving files is not supported by this transporter.
        /// </summary>
        /// <param name="fileName">Not used.</param>
        /// <param name="url">Not used.</param>
        override 
        public bool ReceiveFile(string fileName, string url)
        {
            // Always throws, so this transporter can only upload.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        override 
        public void Close()
        {
            if (reqFTP != null)
            {
                // Abort cancels any pending operation on the request, after which that request
                // cannot carry further commands, so a new Open is needed before more transfers.
                reqFTP.Abort();
            }
        }
    }
}
