/*
 * Moves files between the simulator and application servers over HTTP. ReceiveFile decodes the URL
 * and creates a time-stamped file under the temp "Printed Documents" folder. It fills that file
 * from the shared HTTPConversation or, when both proxy flags are set, from a direct HttpWebRequest
 * through the configured proxy. SendFile stores the source path and URL in instance fields and
 * calls UploadFile, which maps non-absolute URLs and posts the file through the conversation or as
 * a hand-built multipart request. TargetFileName must be set before SendFile, since it becomes the
 * uploaded file name.
 */
using log4net;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security;
using System.Web;
using System.Windows.Forms;
using OsaSimulator.Core;
using OsaSimulator.UI;

namespace OsaSimulator.Utility
{
    /// <summary>
    /// A transporter that uses the HTTP or HTTPS client to receive and send files.
    /// </summary>
    /// <seealso cref="FileTransporter"/>
    public class HTTPFileTransporter : FileTransporter
    {
        /// <inheritdoc />
        /// <exception cref="InvalidOperationException">Thrown in the following cases: 
        /// 	<list type="bullet">
        /// 		<item>If the request was already being executed.</item>
        /// 		<item>If the response stream is already being read asynchronously by another thread(s).</item>
        /// 	</list>
        /// </exception>
        /// <exception cref="ArgumentException">If an invalid member of <see cref="HttpStatusCode"/> is returned by the
        /// remote host.</exception>
        /// <seealso cref="HTTPProxy.PostHttpScanData"/>
        public override bool SendFile(string source, string destination)
        {
            if (log.IsInfoEnabled) log.Info("HTTPFileTransporter::SendFile() Begin ");
            // These fields are the only way the arguments reach UploadFile, so they are written
            // before the call; the form file name comes from TargetFileName, which the caller sets
            // separately.
            this.urlValue = destination;
            this.uploadFile = source;
            // UploadFile swallows its listed exception types, so for those this method returns
            // false instead of throwing.
            return UploadFile();
        }

        /// <inheritdoc />
        /// <exception cref="OutOfMemoryException">
        /// There is not enough memory to continue the execution of a program.
        /// </exception>
        /// <exception cref="WebException">
        /// An error occurred while sending the request or a WebException has occurred.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        /// The current <see cref="HttpWebRequest"/> has already been submitted.  Thrown when
        /// an asynchronous operation is in process.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// If the stream is already in use by a previous call to <see cref="GetRequestStream"/>
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="method"/> is null.
        /// </exception>
        /// <exception cref="SecurityException">
        /// The caller does not have permission to call this method.
        /// </exception>
        /// <exception cref="PathTooLongException">
        /// The specified path, file name, or both exceed the system-defined maximum length. For example, for
        /// on-file systems, path lengths exceeding 248 characters and file names greater than 260 characters
        /// will throw this exception.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="path"/> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="bufferSize"/> is less than or equal to 0.
        /// 
        /// - or -
        /// 
        /// bufferSize is greater than the maximum buffer size.        
        /// </exception>
        public override bool ReceiveFile(string fileName, string url)
        {
            // Some applications return the url through Response.Redirect() and therefore
            // sometimes destination name was encoded.
            string destination = HttpUtility.UrlDecode(url);
            
            if (log.IsInfoEnabled)
                log.Info("HTTPFileTransporter::ReceiveFile() Begin ");

            // Abandon receiving file if there is no job in execution.
            if (Core.Device.JobExecutionEngine.ExecutingJob == null)
            {
                // Returning here, before the stream is created, means no empty file is left in the
                // temp folder when no job is executing.
                log.Info("HTTPFileTransporter::ReceiveFile() - No job in execution. Abondoning file receiving");
				return false;
            }

            // A null name becomes empty so the LastIndexOf call below can run; an empty name
            // produces a file without an extension.
            if (string.IsNullOrEmpty(fileName))
				fileName = string.Empty;

            // Starts true and is cleared by every catch block, so the method returns true only
            // when the whole download ran without one of the caught exceptions.
            bool result = true;

            // Reuses the static conversation held by HTTPProxy so the print request shares its
            // state; when none exists, a fresh conversation with null arguments serves this
            // download only.
            HTTPConversation conversation;
            if (HTTPProxy._conversation != null)
                conversation = HTTPProxy._conversation;
            else
                conversation = new HTTPConversation(null, null);

            // Path.GetTempPath ends with a directory separator, so appending the folder name gives
            // a sub-folder of the user's temp directory.
            string path = Path.GetTempPath();
            path += "Printed Documents";
            FileStream lFileStream = null;

            try
            {
                // Create Temp Folder
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                path += "\\";

                // Retrieve extension from fileName
                int dot = fileName.LastIndexOf(".");
                string fileExt = "";
                // Takes the text after the last dot: "scan.v2.pdf" gives "pdf", while "scan" or
                // "scan." gives an empty extension.
                if (dot != -1)
				    fileExt = fileName.Substring(dot + 1).Trim();

				// Build a time-stamped file name keeping the original extension
				string tmpFileName;
				// The stamp is 16 digits, from the year down to hundredths of a second, formatted
				// in invariant culture so the digits do not vary by locale. With extension "pdf"
				// the name is the stamp followed by "test.pdf"; without an extension it is the
				// bare stamp.
				if (!string.IsNullOrEmpty(fileExt))
					tmpFileName = DateTime.Now.ToString("yyyyMMddHHmmssff", CultureInfo.InvariantCulture) + "test." + fileExt;
				else
					tmpFileName = DateTime.Now.ToString("yyyyMMddHHmmssff", CultureInfo.InvariantCulture);

                // Job failed to access to apps service if file name is ended with "." or blank character
                if (tmpFileName.EndsWith("."))
                    tmpFileName = tmpFileName.TrimEnd(new[] { '.', ' ' });
				path += tmpFileName;

                // Simulates Printing File
                lFileStream = new FileStream(path, FileMode.Create);

                // Extract host string out of url.
                string scheme, server, port, locationOnServer, searchPart, hash;
                // Only the scheme of the parsed URL is used below; the other parts are discarded.
                HTTPUtils.ParseUrl(destination, out scheme, out server, out port, out locationOnServer, out searchPart, out hash);

                // The conversation's _host field receives that scheme before the request is
                // issued.
                conversation._host = scheme;

                HTTPRequest request = new HTTPRequest();
                request.Method = "GET";
                request.Url = destination;
                // Get file from server.

                if (HTTPConversation._proxyEnabled && HTTPConversation._isExtended)
                {
                    // Both static flags must be set for this route, which streams the body
                    // straight into the file without holding it in memory.
                    GetPrintResponseThruProxy(request, lFileStream);
                }
                else
                {
                    // The conversation returns the whole body in memory, and it is written to the
                    // file in one call.
                    HTTPResponse printResp = conversation.GetPrintResponse(request);
                    
					// Save file
					lFileStream.Write(printResp.Body, 0, printResp.Body.Length);
				}
            }
            catch (ArgumentNullException e)
            {
                // Derived exception types are caught before their bases: ArgumentNullException and
                // ArgumentOutOfRangeException before ArgumentException, ObjectDisposedException
                // before InvalidOperationException, and PathTooLongException and
                // DirectoryNotFoundException before IOException. C# rejects a catch that an
                // earlier one already covers, so keep this order when adding handlers.
                if (log.IsErrorEnabled)
					log.Error(e.Message, e);
                result = false;
            }
            catch (ArgumentOutOfRangeException e)
            {
                if (log.IsErrorEnabled)
					log.Error(e.Message, e);
                result = false;
            }
            catch (NotSupportedException e)
            {
                if (log.IsErrorEnabled)
					log.Error(e.Message, e);
                result = false;
            }
            catch (ProtocolViolationException e)
            {
                if (log.IsErrorEnabled)
					log.Error(e.Message, e);
                result = false;
            }
            catch (OutOfMemoryException e)
            {
                if (log.IsErrorEnabled)
					log.Error(e.Message, e);
                result = false;
            }
            catch (WebException e)
            {
                if (log.IsErrorEnabled)
					log.Error(e.Message, e);
                result = false;
                // Only web and argument failures are shown to the user, in a message box owned by
                // the device control panel; the other handled failures are only logged.
                MessageBox.Show(Core.Device.ControlPanel, e.Message,
						Generic.ApplicationTitle,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);              
            }
            catch (ObjectDisposedException e)
            {
                if (log.IsErrorEnabled)
					log.Error(e.Message, e);
                result = false;
            }
            catch (InvalidOperationException e)
            {
                if (log.IsErrorEnabled)
					log.Error(e.Message, e);
                result = false;
            }
            catch (ArgumentException e)
            {
                if (log.IsErrorEnabled)
					log.Error(e.Message, e);
                result = false;
                MessageBox.Show(Core.Device.ControlPanel, e.Message,
						Generic.ApplicationTitle,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
            }
            catch (SecurityException e)
            {
                if (log.IsErrorEnabled)
                    log.Error(e.Message, e);
                result = false;
            }
            catch (PathTooLongException e)
            {
                if (log.IsErrorEnabled)
                    log.Error(e.Message, e);
                result = false;
            }
            catch (DirectoryNotFoundException e)
            {
                if (log.IsErrorEnabled)
                    log.Error(e.Message, e);
                result = false;
            }
            catch (IOException e)
            {
                if (log.IsErrorEnabled)
                    log.Error(e.Message, e);
                result = false;
            }
            catch (UnauthorizedAccessException e)
            {
                if (log.IsErrorEnabled)
                    log.Error(e.Message, e);
                result = false;
            }
            finally
            {
                // Runs on every exit path, so the file handle is released even when an exception
                // of an unlisted type propagates to the caller.
                if (lFileStream != null)
                    lFileStream.Close();
            }

            if (log.IsInfoEnabled)
                log.Info("HTTPFileTransporter::ReceiveFile() Begin ");

            return result;
        }

        /// <summary>
        /// Streams the print document through HttpWebRequest and writes it to the caller's open
        /// stream. It uses the proxy from the saved user configuration when one is set.
        /// </summary>
        public void GetPrintResponseThruProxy(HTTPRequest request, FileStream lFileStream)
        {
            string uri = request.Url;
            Uri ur = new Uri(request.Url);
            string host = ur.Host + ":" + ur.Port;
            NameValueCollection headers = new NameValueCollection();
            headers.Add("Host", host);
            headers.Add("Connection", "close");
            
            HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(uri);
            httpReq.Method = "GET";
            httpReq.KeepAlive = true;
            WebProxy myProxy = null;
            // The configuration is loaded anew on each call, so proxy changes take effect on the
            // next download.
            UserConfig config = UserConfig.Load();

            // Without a proxy host the request keeps the default proxy setting of WebRequest.
            if (!string.IsNullOrEmpty(config.ProxyHost))
            {
                string encryptedPwd = config.ProxyPassword;
                // The stored password is decrypted into a SecureString, copied into an unmanaged
                // BSTR and then into a managed string, because NetworkCredential below takes the
                // plain string.
                System.Security.SecureString secPwd = Preferences.DecryptString(encryptedPwd);
                IntPtr ptr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(secPwd);
                string decryptedPwd;
                try
                {
                    decryptedPwd = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(ptr);
                }
                finally
                {
                    // Freeing in finally releases the unmanaged copy even if the conversion
                    // throws.
                    System.Runtime.InteropServices.Marshal.FreeBSTR(ptr);
                }

                if (!string.IsNullOrEmpty(config.ProxyHost))
                {
                    myProxy = new WebProxy(config.ProxyHost, config.ProxyHttpPort);
                }
                myProxy.Credentials = new NetworkCredential(config.ProxyUsername, decryptedPwd); ;
                httpReq.Proxy = myProxy;
            }
            System.Net.WebResponse resp = httpReq.GetResponse();
            using (Stream respStream = resp.GetResponseStream())
            {
                // 0x40000 bytes is 256 KiB per read.
                byte[] buffer = new byte[0x40000];
                while (respStream.CanRead)
                {
                    int bytesRead = respStream.Read(buffer, 0, 0x40000);
                    // A read of zero bytes marks the end of the body. The caller's stream is
                    // closed here and closed again by the caller's finally block, which FileStream
                    // allows.
                    if (bytesRead == 0)
                    {
                        lFileStream.Close();
                        break;
                    }
                    lFileStream.Write(buffer, 0, bytesRead);
                }
            }
        }
            #region Client upload scan file

        private const string userAgent = "OpenSystems/1.0";

        /// <summary>
        /// Filled by SendFile and read by UploadFile, so an instance carries one pending upload at
        /// a time.
        /// </summary>
        private string urlValue;
        private string uploadFile;
        /// <summary>
        /// Sent as the form file name; it stays null unless TargetFileName is set before SendFile.
        /// </summary>
        private string targetFileName;

        public string TargetFileName
        {
            get { return targetFileName; }
            set { targetFileName = value; }
        }
        /// <summary>
        /// Upload scanned data to OSA apps. 
        /// </summary>
        /// <seealso cref="HTTPProxy.PostHttpScanData"/>
        private bool UploadFile()
        {
            // Set to true only after the post returns. Each listed exception leaves it false with
            // no logging, and any other exception type reaches the caller.
            bool result = false;

            try
            {
                string uri = this.urlValue;

                bool isSsl = false;
                if (uri.StartsWith("https", true, CultureInfo.InvariantCulture))
                {
                    // Enables using SSL / TLS protocol
                    isSsl = true;
                }

                // The shared conversation supplies _app and _session for mapping and performs the
                // non-proxy post, so it must be set before an upload.
                HTTPConversation conversation = HTTPProxy._conversation;
                string scheme, server, port, locationOnServer, searchPart, hash;
                HTTPUtils.ParseUrl(uri, out scheme, out server, out port, out locationOnServer, out searchPart, out hash);
                // Unlike the check above, these prefixes are compared with case, so a URL such as
                // "http:/ApServer/x.aspx" with a single slash is rebuilt from the conversation's
                // application prefix. The session part is added only when the URL names a port,
                // and a non-empty hash is appended after a '?' in both branches.
                if (!uri.StartsWith("http://") && !uri.StartsWith("https://"))
                {
                    // For custom configuration (i.e. http:/ApServer/OSASservice.aspx) we need to map them to virtual urls.
                    if (port.Length != 0)
                    {
                        // Port is included in the url.
                        uri = HTTPProxy.MapUrl(conversation._app + conversation._session + locationOnServer + searchPart +
                        ((hash.Length > 0) ? "?" : "") + hash);
                    }
                    else
                    {
                        // Port is not included in the url                              
                        uri = HTTPProxy.MapUrl(conversation._app + locationOnServer + searchPart + ((hash.Length > 0) ? "?" : "") + hash);
                    }
                }


                HTTPRequest httpReq = new HTTPRequest();
                httpReq.Method = "POST";
                httpReq.Url = uri;

                // The same two static flags as in ReceiveFile choose the proxy route.
                if (HTTPConversation._proxyEnabled && HTTPConversation._isExtended)
                {
                    PostHttpScanDataThruProxy(httpReq, uploadFile, targetFileName);
                }
                else
                {
                    conversation.postScanData(httpReq, uploadFile, targetFileName, isSsl);
                }

                result = true;
            }
            catch (ArgumentNullException)
            {
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (NotSupportedException)
            {
            }
            catch (ProtocolViolationException)
            {
            }
            catch (WebException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (SecurityException)
            {
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return result;
        }

        /// <summary>
        /// Builds a multipart/form-data body by hand and posts it through the configured proxy.
        /// HTTP errors surface as WebException, which UploadFile catches.
        /// </summary>
        public void PostHttpScanDataThruProxy(HTTPRequest request, string source, string destination)
        {
            
            UserConfig config = UserConfig.Load();
            Uri uri = new Uri(request.Url);
            string host = uri.Host + ":" + uri.Port;
            string url = uri.AbsoluteUri;
            // The boundary is a run of dashes followed by the current tick count in lowercase hex,
            // so it is unlikely to appear in the file bytes.
            string boundary = "---------------------------";
            boundary += DateTime.Now.Ticks.ToString("x");

            // These entries are not sent as HTTP headers: the loop below writes each one into the
            // body as its own form-data part, ahead of the file.
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("Host", host);
            nvc.Add("Connection", "close");
            nvc.Add("Transfer-Encoding", "chunked");
            string contentType = "multipart/form-data; charset=\"UTF-8\"; boundary=" + boundary;
            nvc.Add("Content-Type", contentType);

            string file = source;
            string formKey = "file";
            // The type is chosen from the source path, not from destination, so it follows the
            // local file name.
            string formType = HTTPFileTransporter.GetContentType(source);

            // This separator is written before each form part: CRLF, two dashes, the boundary,
            // then CRLF.
            byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");


           HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
            // The real Content-Type header carries the same boundary the body parts use; they must
            // match or the server cannot split the parts.
            httpReq.ContentType = "multipart/form-data; boundary=" + boundary;
            httpReq.Method = "POST";
            httpReq.KeepAlive = true;
            WebProxy myProxy = null;
            
            if (!string.IsNullOrEmpty(config.ProxyHost))
            {
                string encryptedPwd = config.ProxyPassword;
                System.Security.SecureString secPwd = Preferences.DecryptString(encryptedPwd);
                IntPtr ptr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(secPwd);
                string decryptedPwd;
                try
                {
                    decryptedPwd = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(ptr);
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.FreeBSTR(ptr);
                }

                myProxy = new WebProxy(config.ProxyHost, config.ProxyHttpPort);
                myProxy.Credentials = new NetworkCredential(config.ProxyUsername, decryptedPwd); ;
                httpReq.Proxy = myProxy;
            }

            // This is the part header for the file: the boundary line, a Content-Type line, and a
            // Content-Disposition naming the field "file" with destination as the file name. A
            // blank line closes it before the bytes.
            string formitem = "--" + boundary + "\r\n";
            formitem = formitem + "Content-Type: " + formType + "\r\n";
            // Use a blank line between the MIME header field lines and the body content.
            formitem = formitem + "Content-Disposition: form-data; name=\"" + formKey + "\"; filename=\"" + destination + "\"\r\n\r\n";

            string formdata = "\r\n--" + boundary + "\r\n";

			byte[] headerbytes = System.Text.Encoding.ASCII.GetBytes(formitem);
			byte[] formdatabyte = System.Text.Encoding.ASCII.GetBytes(formdata);

			//  send data over "postStream" stream instance
			// ---------------------------------------

			Stream postStream = httpReq.GetRequestStream();
            // Send the key/value pairs of the name value collection
			foreach (string key in nvc.Keys)
			{
				postStream.Write(boundarybytes, 0, boundarybytes.Length);
				string headerTemplate2 =
				"Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
				string headerItem = string.Format(headerTemplate2, key, nvc[key]);
				byte[] headerBytes = System.Text.Encoding.UTF8.GetBytes(headerItem);
				postStream.Write(headerBytes, 0, headerBytes.Length);
			}
			// The file part header that follows opens with its own boundary line.
			postStream.Write(System.Text.Encoding.ASCII.GetBytes("\r\n"), 0, 2);


			//ATTACHMENT.
            string formitem2 = formitem;
            string header = string.Format(formitem2, formKey, source, formType);

			byte[] dataByte = System.Text.Encoding.UTF8.GetBytes(header);
			postStream.Write(dataByte, 0, dataByte.Length);

			// The file is copied in 4 KiB chunks, so it is never held in memory whole.
			FileStream fileStream = new FileStream(source, FileMode.Open, FileAccess.Read);
			byte[] buffer = new byte[4096];
			int bytesRead = 0;
			while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
			{
				postStream.Write(buffer, 0, bytesRead);
			}
			fileStream.Close();
			//  Last: write ending boundary string
			// ----------------------------
			byte[] footer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
			postStream.Write(footer, 0, footer.Length);
			// The body must be closed before GetResponse, which sends the request and waits for
			// the reply.
			postStream.Close();

			System.Net.WebResponse resp = null;
			try
			{
				// The response body is not read; only a failed status, raised as WebException,
				// changes the outcome.
				resp = httpReq.GetResponse();
				Stream s = resp.GetResponseStream();
                System.IO.StreamReader sr = new System.IO.StreamReader(s);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (resp != null)
                {
                    resp.Close();
                }
                httpReq = null;
            }

        }

        /// <summary>
        /// Matches by substring anywhere in the name, not by the final extension, and only for
        /// all-lower or all-upper spellings. For example, "Scan.Pdf" gives
        /// application/octet-stream, and "a.pdf.jpg" gives application/pdf because PDF is checked
        /// first.
        /// </summary>
        public static string GetContentType(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");

            string sContentType = null;

            if (fileName.Contains(".pdf") ||
                fileName.Contains(".PDF"))
                sContentType = "application/pdf";

            else if (fileName.Contains(".jpg") ||
                      fileName.Contains(".JPG") ||
                      fileName.Contains(".jpeg") ||
                      fileName.Contains(".JPEG"))
                sContentType = "image/jpeg";

            else if (fileName.Contains(".tif") ||
                     fileName.Contains(".TIF") ||
                     fileName.Contains(".tiff") ||
                     fileName.Contains(".TIFF"))
                sContentType = "image/tif";

            else
                sContentType = "application/octet-stream";


            return sContentType;
        }


        #endregion
        /// <summary>
        /// The instance holds no stream or connection between calls, so there is nothing to
        /// release.
        /// </summary>
        public override void Close()
        {
            
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
