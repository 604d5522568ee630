using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using OsaSimulator.Utility;

namespace OsaSimulator.UI
{
    public class HTTPUtils
    {
        #region constructor
        public HTTPUtils()
        {

        }
        #endregion

        #region public methods
        /// <summary>
        /// Determine the content type string given the requested file.
        /// </summary>
        public static string ContentTypeFromFile(string file)
        {
            string ext = Path.GetExtension(file);
            // The match is case-sensitive; ".GIF" and unknown extensions fall back to XML.
            switch (ext)
            {
                case ".xsl":
                    return "text/xml; charset=utf-8";

                case ".gif":
                    return "image/gif";

                case ".xml":
                    return "text/xml; charset=utf-8";

                case ".htm":
                case ".html":
                    return "text/html; charset=utf-8";

                default:
                    return "text/xml; charset=utf-8";
            }
        }

        /// <summary>
        /// Ensures that the byte array content begins with an HTTP response; strip any content that precedes it.
        /// 
        /// A reply from the server containing only "HTTP/1.1 100 Continue" should be stripped.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] Strip100s(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("url", Resource.ResourceManager["INVARGS"]);
            }
            String res = System.Text.Encoding.ASCII.GetString(data);
            // The ASCII decode keeps one char per byte, so string indices map directly to byte
            // offsets below.
            int index = res.IndexOf("HTTP/1.1 100 Continue");
            int index2 = -1;

            // There's a 100 in the response
            if (index > -1)
            {
                // strip it off if it's by itself (backward compatible for non-array implementations - not sure this is needed anymore)
                if (index < 10)
                {
                    // Strip it off
                    index2 = res.IndexOf("\r\n\r\n");
                    res = res.Substring(index2 + 4);

                    // if there's nothing left, we're done
                    if (res.Length == 0)
                    {
                        return new byte[] { };
                    }
                    
                    // copy the remainder of the byte array, skipping past the initial headers
                    byte[] ret = new byte[data.Length - (index2 + 4)];
                    for (int i = 0; i < (data.Length - (index2 + 4)); i++)
                    {
                        ret[i] = data[index2 + 4 + i];
                    }
                    return ret;
                }
                else
                {
                    // There's data before the 100, so shorten the string to ignore the 100 and anything after
                    res = res.Substring(0, index);
                    // Keeps only what came before the 100 line, dropping the 100 and everything
                    // after it.
                    byte[] ret2 = new byte[res.Length];
                    Array.Copy(data, ret2, res.Length);
                    return ret2;
                }
            }
            return data;
        }

        /// <summary>
        /// Parse an OSA url to determine host, application and filename.  The url will be progressively consumed as parsing continues.
        /// </summary>
        /// <param name="url">the complete url</param>
        /// <param name="host">the host string</param>
        /// <param name="app">the application string including slashes</param>
        /// <param name="session">the session id string on OSBP8-6.2.1, if there</param>
        /// <param name="path">the path string</param>
        /// <param name="file">the filename string</param>
        /// <param name="query">the query string</param>
        /// <exception cref="ArgumentNullException"> if url is null</exception>
        public static void ParseUrl(String url, out String host, out String app, out String session,
                                    out String path, out String file, out String query)
        {
            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url", Resource.ResourceManager["INVARGS"]);
            }
            int index = 0;
            // "//" marks a scheme and host; without it the url is taken as starting with the path.
            if ((index = url.IndexOf("//", 0)) > -1)
            {
                // parse out the host - if this is an app:// or similar, we don't even have a host, and this means we should remove the app:// string for that
                url = url.Substring(index + 2);
                index = url.IndexOf("/");
                if (index > -1)
                {
                    host = url.Substring(0, index);
                    url = url.Substring(index);
                }
                else
                {
                    // This is the app://Context1.aspx?id=2 case - no host - I think this means we aren't even talking to the server anymore
                    host = url;
                    url = ""; // makes ensure below work right
                    // in this case, we don't have anything else, either
                    app = "";
                    session = "";
                    path = "";
                    file = "";
                    query = "";
                    return;
                }
            }
            else
            {
                host = "";
            }

            // next appears to be the app name
            if ((index = url.IndexOf("/", 1)) > -1)
            {
                app = url.Substring(0, index);
                url = url.Substring(index);
            }
            else
            {
                // no app
                app = "";
            }
            // next appears to be the session id
            if ((index = url.IndexOf("(")) > -1)
            {
                // The session segment ends at the next '/' after the first character and must
                // close with ')', as in "/(abc)/f.aspx".
                int indexOfSessionEnd = url.Substring(1).IndexOf("/") + 1;
                if ((indexOfSessionEnd > index) && (url[indexOfSessionEnd -1] == ')'))
                {
                    //we have session id and no app name
                    session = url.Substring(0, indexOfSessionEnd);
                    url = url.Substring(indexOfSessionEnd);
                }
                else
                {
                    session = "";
                }                
            }
            else
            {
                session = "";
            }
            // the rest is path, file, and (possibly) query
            if ((index = url.LastIndexOf("/")) > -1)
            {
                path = url.Substring(0, index);
                url = url.Substring(index);
            }
            else
            {
                path = "";
            }
            if ((index = url.IndexOf("?")) > -1)
            {
                file = url.Substring(0, index);
                query = url.Substring(index + 1);
            }
            else
            {
                // no query on the url
                file = url;
                query = "";
            }
        }
        #endregion

        #region internal methods

        public static string TransformUrl(string url, ref string host, ref string app)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url", Resource.ResourceManager["INVARGS"]);
            }
            // A wrapped target follows "?qwerpoiu=", and its "-+-" stands for an encoded '?'.
            int index = url.IndexOf("?qwerpoiu=");
            if (url.IndexOf("?qwerpoiu=") > -1)
            {
                url = url.Substring(index + "?qwerpoiu=".Length);
                url = url.Replace("-+-", "?");
            }
            if (url.IndexOf("http://") == 0)
            {
                string tmp = url.Substring("http://".Length);
                string[] tmpAr = tmp.Split('/');
                host = tmpAr[0];
                if (tmpAr.Length > 2)
                {
                    app = "/";
                    for (int i = 1; i < (tmpAr.Length - 1); i++)
                        app = app + tmpAr[i] + "/";
                }

                url = app + tmpAr[tmpAr.Length - 1];
            }
            else
            {
                // A relative url is prefixed with the caller's app.
                url = app + url;
            }

            if (!url.StartsWith("/"))
                url = "/" + url;

            // Collapses the double slashes created by joining app and url, but only one pass is
            // made, so "///" becomes "//".
            url = url.Replace("//", "/");
            return url;
        }

        public static byte[] ReadToEnd(Stream str)
        {
            if (null == str)
            {
                throw new ArgumentNullException("str", Resource.ResourceManager["INVARGS"]);
            }
            byte[] data = new byte[4096];
            int read = 0;
            int curr = 0;
            int iterations = 0;

            //Read from the stream in 4096 byte chunks until no more data is available
            do
            {
                try
                {
                    // The buffer always has 4096 free bytes past curr, because each read grows it
                    // by exactly the bytes read.
                    read = str.Read(data, curr, 4096);
                }
                //bug 2083 - handle case where fallback server URL is not reacheable - exception would terminate the application
                catch (System.IO.IOException)
                {
                    // After an IOException, read is set to 0, which ends the loop with whatever
                    // was received so far.
                    read = 0;
                    MessageBox.Show(OsaSimulator.Core.Device.ControlPanel, Generic.SERVER_NOT_RESPONDINGERRMSG, Generic.ApplicationTitle, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, 0);
                    UIProxy.ShowTopLevelScreen();
                }

                //Resize the byte array and copy the old array into the new array
                if (read > 0)
                {
                    byte[] temp = new byte[data.Length + read];
                    if (data != null)
                        data.CopyTo(temp, 0);
                    data = temp;
                    curr = curr + read;
                }
                iterations++;
            } while (read > 0);
            // read is 0 when the loop exits, so this keeps exactly the curr bytes received.
            byte[] cleanData = new byte[curr + read];
            Array.Copy(data, 0, cleanData, 0, curr + read);
            return cleanData;
        }

        /// <summary>
        /// Receive the SOAP response body as chunked resonse, and reassemble them
        /// in a byte array.
        /// Faster version for large content.
        /// </summary>
        /// <param name="responseStream">stream to read from.</param>
        /// <returns>byte array of response.</returns>
        public static byte[] ReceiveLargeFiles(Stream responseStream)
        {
            if (null == responseStream)
            {
                throw new System.ArgumentNullException("responseStream");
            }

            byte[] ret = null;
            try
            {
                const int BLOCKLENGTH = 8 * 1024;
                byte[] block = new byte[BLOCKLENGTH];
                ArrayList readBlocks = new ArrayList();
                int blockCount = 0;
                int bytesRead = 0;
                long totalRead = 0;

                // Read the blocks from the stream
                do
                {
                    bytesRead = responseStream.Read(block, 0, BLOCKLENGTH);
                    if (bytesRead > 0)
                    {
                        byte[] newblock = null;
                        // A full block is stored as is and a new buffer is allocated, which avoids
                        // a copy; partial reads are trimmed to their length.
                        if (BLOCKLENGTH == bytesRead)
                        {
                            newblock = block;
                            block = new byte[BLOCKLENGTH];
                        }
                        else
                        {
                            newblock = new byte[bytesRead];
                            Array.Copy(block, newblock, bytesRead);
                        }
                        readBlocks.Add(newblock);
                        totalRead += bytesRead;
                        blockCount++;
                    }
                } while (bytesRead > 0);
                // Figure out where to begin assembly
                int indexOfFirst = BulkTransfer.Skip100(readBlocks, (int)totalRead);
                // If no blocks were left to assemble, this is an error
                if (indexOfFirst == totalRead)
                {
                    throw new IOException(InternalErrors.INCOMPLETE_RESPONSE);
                }

                // loops through the blocks, finding the lengths and data, and returning the result
                ret = BulkTransfer.AssembleBlocks(readBlocks, indexOfFirst, -1);
            }
            catch (System.ArgumentException ae)
            {
                // Parse errors during assembly are rethrown as IOException, so callers deal with a
                // single exception type.
                throw new IOException(InternalErrors.INVALID_RESPONSE, ae);
            }
            return ret;
        }
        #endregion
    }
}
