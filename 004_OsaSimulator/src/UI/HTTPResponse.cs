using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using OsaSimulator.Utility;
using System.Globalization;
using log4net;
using System.Reflection;


namespace OsaSimulator.UI
{
    /// <summary>
    /// This class represents an HTTP Response message.
    /// </summary>
    public class HTTPResponse
    {
        #region Constants

        private const char CR = '\r';
        private const char LF = '\n';
        private const string CRLF = "\r\n";
        private const string CRLFCRLF = "\r\n\r\n";

        private const string TRANSFER_ENCODING = "Transfer-Encoding";
        private const string CONTENT_LENGTH = "Content-Length";
        private const string ENCODING_CHUNKED = "chunked";
        private const string RESPONSE_HEADER = "HTTP/1.1 ";

        #endregion

        #region Fields
        private Hashtable _headers = new Hashtable();
        private byte[] _body = new byte[0];
        private String _status = "";

        #endregion Fields

        /// <summary>
        /// Default house-keeping Ctor.
        /// </summary>
        public HTTPResponse()
        {
        }

        /// <summary>
        /// Create a new response by parsing the passed string.
        /// </summary>
        /// <param name="data">response string</param>
        /// <exception cref="ArgumentNullException">if data == null.</exception>
        /// <exception cref="ArgumentException">if data not in HTTP 1.1 format.</exception>
        public HTTPResponse(byte[] data)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::HTTPResponse( byte[] data) BEGIN");
            }

            if (data == null)
            {
                throw new ArgumentNullException("data", Resource.ResourceManager["INVARGS"]);
            }

            // The whole buffer is decoded as UTF-8 only to find header text; the body offsets used
            // below are always taken from the raw bytes, so a multi-byte body never shifts them.
            string tempString = System.Text.Encoding.UTF8.GetString(data);

            // Find the first CRLF
            int headersStart = tempString.IndexOf(CRLF);
            if (-1 == headersStart)
            {
                throw new ArgumentException(InternalErrors.MALFORMED_RESPONSE);
            }
            _status = tempString.Substring(0, headersStart);
            headersStart += CRLF.Length;
            tempString = tempString.Substring(headersStart);
            // the status looks like HTTP/1.1 100 Continue, so we want the numeric part
            _status = _status.Substring(_status.IndexOf(" ") + 1);

            // figure out where the headers end
            int headersEnd = tempString.IndexOf(CRLFCRLF); //after the headers comes CRLFCRLF
            // Without a blank line the whole remainder is scanned for headers, so body lines
            // shaped like "a: b" would also become headers.
            if (headersEnd > -1)
            {
                // +2 is another CRLF to split off from the very last header
                tempString = tempString.Substring(0, headersEnd + 2);
            }

            AddHeadersList(tempString);

            // The value must be exactly "chunked", so
            // "Chunked" or "gzip, chunked" fall through to the Content-Length branch.
            if (_headers.ContainsKey(TRANSFER_ENCODING) && ENCODING_CHUNKED == _headers[TRANSFER_ENCODING].ToString())
            {
                // this is a chunked response - parse the chunked stream
                _body = getChunkData(data);
            }
            else if (_headers.ContainsKey(CONTENT_LENGTH))
            {
                // the response specifies the content length
                int contentLength = Int32.Parse((string)_headers[CONTENT_LENGTH], CultureInfo.InvariantCulture);
                // The check is against the bytes that follow the headers.
                int bodyStart = getBodyIndex(data);
                if (bodyStart < 0)
                {
                    bodyStart = data.Length;
                }
                if (contentLength < 0 || contentLength > data.Length - bodyStart)
                {
                    throw new ArgumentException(InternalErrors.MALFORMED_RESPONSE);
                }

                // initialize to the right size then copy the body
                _body = new byte[contentLength];
                for (int i = 0; i < _body.Length; i++)
                {
                    // The body is taken from just after the blank line that ends the headers.
                    _body[i] = data[bodyStart + i];
                }
            }
            else
            {
                // there's no content length or transfer encoding, so we must find the end of the headers - then the body is
                // the next part 
                int bodyStart = 0;
                // The bound Length - 3 stops i + 3 from running past the end; an input shorter
                // than 4 bytes skips the loop and leaves an empty body.
                for (int i = 0; i < data.Length - 3; i++)
                {
                    if (data[i] == CR && data[i + 1] == LF && data[i + 2] == CR && data[i + 3] == LF)
                    {
                        bodyStart = i + CRLFCRLF.Length;
                        break;
                    }
                }

                // if we actually found the end of the headers, copy the body, otherwise there's no body
                if (bodyStart > 0)
                {
                    _body = new byte[data.Length - bodyStart];
                    for (int i = 0; i < data.Length - bodyStart; i++)
                    {
                        _body[i] = data[bodyStart + i];
                    }
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::HTTPResponse( byte[] data) END");
            }
        }

        #region Properties

        /// <summary>
        /// Gets HTTP Headers hashtable.
        /// </summary>
        public Hashtable Headers
        {
            get
            {
                return _headers;
            }
        }

        /// <summary>
        /// Gets or sets body byte array.
        /// </summary>
        public byte[] Body
        {
            get
            {
                return _body;
            }
            set
            {
                _body = value;
            }
        }

        /// <summary>
        /// Gets or sets response string.
        /// </summary>
        public String Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        /// <summary>
        /// Gets the HttpStatus enumerated value based on the status string.
        /// </summary>
        public HttpStatus GenericStatus
        {
            //200 OK - the response succeeded
			//302 Object moved - there is a redirection.
			//503 Server unavailble, Use fallback Server.
            get
            {
                // "Continue" here covers every 1xx code; the substring below needs at least 3
                // characters, which a status of one or two characters lacks.
                if (String.IsNullOrEmpty(_status))
                {
                    return HttpStatus.Invalid;
                }

                int code;
                // First 3 chars are the numeric value
                if (false == Int32.TryParse(_status.Substring(0, 3), NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
                {
                    return HttpStatus.Invalid;
                }

                HttpStatus status;
                // Codes are grouped by their first digit: 404 maps to Unavailable and 503 to
                // ServerError, whatever the label text is.
                if (code < 100 || code >= 600)
                {
                    status = HttpStatus.Invalid;
                }
                else if (code < 200)
                {
                    status = HttpStatus.Continue;
                }
                else if (code < 300)
                {
                    status = HttpStatus.Ok;
                }
                else if (code < 400)
                {
                    status = HttpStatus.Redirect;
                }
                else if (code < 500)
                {
                    status = HttpStatus.Unavailable;
                }
                else
                {
                    status = HttpStatus.ServerError;
                }
                return status;
            }
        }
        #endregion

        /// <summary>
        /// Determine if there is an error with the response.  This is the same as
        /// asking if the status code is an error code.
        /// Invalid status lines, 4xx and 5xx codes are treated as an error.
        /// </summary>
        /// <returns></returns>
        public Boolean IsErrorStatus()
        {
            HttpStatus status = GenericStatus;
            // Continue, Ok and Redirect are all treated as non-errors.
            if ((HttpStatus.Invalid == status) ||
                (HttpStatus.Unavailable == status) ||
                (HttpStatus.ServerError == status))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a string representing this object suitable for transmission via a TCP/IP socket.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::ToString() BEGIN");
            }
            StringBuilder sb = new StringBuilder();

            //build status line
            sb.Append(RESPONSE_HEADER + _status + CRLF);

            //build HTTP headers
            foreach (String key in _headers.Keys)
            {
                // A header seen more than once was merged by AddHeadersList into one comma-joined
                // value and is written back as a single line.
                sb.Append(key + ": " + (String)_headers[key] + CRLF);
            }

            //build message body
            sb.Append(CRLF);
            // A body that is not valid UTF-8 is altered by this decode, so ToByteArray is the one
            // to use for binary bodies.
            sb.Append(System.Text.Encoding.UTF8.GetString(_body));
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::ToString() END");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Return the body as a string using the provided encoding.
        /// </summary>
        public String BodyString(String encodingName)
        {
            Encoding encoding = Encoding.GetEncoding(encodingName);
            return encoding.GetString(_body);
        }

        /// <summary>
        /// Substitute the provided string body using the provided encoding.
        /// </summary>
        public void SubstituteBody(String data, String encodingName)
        {
            Encoding encoding = Encoding.GetEncoding(encodingName);
            _body = encoding.GetBytes(data);
        }

        /// <summary>
        /// Returns a byte array representing this object suitable for transmission via a TCP/IP socket.
        /// </summary>
        public byte[] ToByteArray()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::ToByteArray() BEGIN");
            }

            StringBuilder sb = new StringBuilder();

            //build status line
            sb.Append(RESPONSE_HEADER + _status + CRLF);

            //build HTTP headers
            foreach (String key in _headers.Keys)
            {
                sb.Append(key + ": " + (String)_headers[key] + CRLF);
            }

            //build message body
            sb.Append(CRLF);

            // The buffer is sized by the UTF-8 byte count of the header text.
            byte[] head = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
            byte[] ret = new byte[head.Length + _body.Length];
            head.CopyTo(ret, 0);
            // The body is appended raw after the blank line, with no re-encoding.
            _body.CopyTo(ret, head.Length);
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::ToByteArray() END");
            }

            return ret;
        }

        /// <summary>
        /// Parses the string to contain all headers in a hashtable, where
        /// the key is the name of the HTTP header, and the value the value.
        /// </summary>
        /// <param name="data">string to parse.</param>
        private void AddHeadersList(string data)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::AddHeadersList() BEGIN");
            }
            // Each header must have ": " with a space and end in CRLF; since '.' does not match
            // '\n', each match stays on one line. The greedy first group splits at the last ": "
            // in the line.
            MatchCollection mc = Regex.Matches(data, "(.+): (.+)(" + CR + ")\n");
            string name;
            string value;

            foreach (Match m in mc)
            {
                name = m.Result("$1");
                value = m.Result("$2");

                //hack for bea firewall to server environment to support utf8 encoding
                if (name.ToLower(CultureInfo.InvariantCulture).CompareTo("content-type") == 0)
                {
                    name = "Content-Type";
                }
                else if (name.ToLower(CultureInfo.InvariantCulture).CompareTo("transfer-encoding") == 0)
                {
                    name = TRANSFER_ENCODING;
                }

                // A repeated header is joined with ", ", so "A: 1" then "A: 2" gives "1, 2".
                if (null != _headers[name])
                {
                    _headers[name] = _headers[name] + ", " + value;
                }
                else
                {
                    _headers[name] = value;
                }
            }

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::AddHeadersList() BEGIN");
            }
        }

        private byte[] getChunkData(byte[] data)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::getChunkData() BEGIN");
            }
            byte[] ret = new byte[] { };
            int index = getBodyIndex(data);
            if (-1 < index)
            {
                // index comes back just past the terminating zero-size line, which lets any
                // trailer headers that follow be parsed.
                ret = ProcessChunkData(data, ref index);
                // If we didn't process all of the headers, add them next
                if (index + 1 < data.Length && (CR != data[index] || LF != data[index + 1]))
                {
                    AddHeadersList(System.Text.Encoding.ASCII.GetString(data, index, data.Length - index));
                }

                // Ensure content length is correct
                if (_headers.ContainsKey(CONTENT_LENGTH))
                {
                    _headers.Remove(CONTENT_LENGTH);
                }
                // Replacing the encoding with an explicit length lets ToByteArray send the already
                // de-chunked body as a plain response.
                _headers[CONTENT_LENGTH] = ret.Length.ToString(CultureInfo.CurrentCulture);
                _headers.Remove(TRANSFER_ENCODING);
            }
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::getChunkData() END");
            }
            return ret;
        }

        private static int getBodyIndex(byte[] data)
        {
            //note: data should already contain the headers...
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::getBodyIndex() BEGIN");
            }

            int index = -1;
            for (int i = 0; i < data.Length - 3; i++)
            {
                if (CR == data[i] && LF == data[i + 1] && CR == data[i + 2] && LF == data[i + 3])
                {
                    index = i + CRLFCRLF.Length;
                    break;
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::getBodyIndex() END");
            }
            return index;
        }

        private static byte[] ProcessChunkData(byte[] data, ref int index)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::ProcessChunkData() BEGIN");
            }
            ArrayList body = new ArrayList();
            // Each pass reads "hex-size[;ext]CRLF", then that many bytes, then CRLF, and a size of
            // 0 ends the loop.
            while (index < data.Length)
            {
                int chunkLength = 0;

                // Read the chunk length
                chunkLength = getChunkLength(data, ref index);
                if (0 == chunkLength)
                {
                    // last chunk
                    break;
                }

                // Read the given chunk data
                for (int i = 0; i < chunkLength; i++)
                {
                    // The chunk is copied byte by byte into a boxed ArrayList; CreateResponse uses
                    // the copy-once version for large bodies.
                    body.Add(data[index + i]);
                }

                // Update the index to skip the chunk data
                index = index + chunkLength;

                // Verify that the chunk data ended with cr/lf
                if (index + 1 < data.Length && CR == data[index] && LF == data[index + 1])
                {
                    index = index + CRLF.Length;
                }
                else
                {
                    throw new ArgumentException(InternalErrors.CHUNK_MISSING_CRLF);
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::ProcessChunkData() END");
            }
            return (byte[])body.ToArray(typeof(byte));
        }

        private static int getChunkLength(byte[] data, ref int index)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::getChunkLength() BEGIN");
            }
            int length = 0;
            StringBuilder sb = new StringBuilder();

            // Loop while we didn't find the length yet
            bool readingExtension = false;
            while (index < data.Length)
            {
                // This should be an ASCII value
                char ch = (char)data[index];
                // The size line ends at the first CRLF; reaching the end of the data without one
                // still parses whatever digits were collected.
                if (CR == ch && index + 1 < data.Length && LF == data[index + 1])
                {
                    index = index + CRLF.Length;
                    break;
                }
                else if (';' == ch) //ignore chunk-extensions - we dont use them, so dont bother parsing  
                {
                    // Everything after ';' up to the CRLF is skipped, so "1a;name=v" gives a size
                    // of 0x1a, which is 26.
                    readingExtension = true;
                }
                else if (!readingExtension)
                {
                    if (Char.IsDigit(ch) || ('a' <= ch && ch <= 'f') || ('A' <= ch && ch <= 'F'))
                    {
                        sb.Append((char)data[index]);
                    }
                    else
                    {
                        throw new ArgumentException(InternalErrors.INVALID_CHUNK_STRING);
                    }
                }
                index = index + 1;
            }
            // An empty or out-of-range size line is reported as an ArgumentException.
            if (!Int32.TryParse(sb.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out length))
            {
                throw new ArgumentException(InternalErrors.INVALID_CHUNK_STRING);
            }
            // A size larger than the bytes left, or a hex value that wraps negative, is rejected
            // before any copying begins.
            if (length < 0 || length > data.Length - index)
            {
                throw new ArgumentException(InternalErrors.INVALID_CHUNK_STRING);
            }
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::getChunkLength() END");
            }
            return length;
        }

        /// <summary>
        /// Create a new response by parsing the passed data.
        /// </summary>
        /// <param name="data">the raw transport system data</param>
        /// <returns></returns>
        public static HTTPResponse CreateResponse(byte[] data)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::CreateResponse() BEGIN");
            }
            if (null == data)
            {
                throw new System.ArgumentNullException("data");
            }
            HTTPResponse ret = new HTTPResponse();
            // Fewer than 4 bytes cannot hold a blank line, so an empty response with an empty
            // status is returned instead of an exception.
            if (data.Length < 4)
            {
                return ret;
            }

            // look for the end of the headers by looking for 2 CRLFs back to back
            int index = (int)BulkTransfer.LocateDoubleCRLF(data, 0, data.Length);
            // If there was no headers terminator, we won't be able to process
            if (-1 == index)
            {
                throw new ArgumentException(InternalErrors.MALFORMED_RESPONSE);
            }

            // Read the header lines
            string headers = System.Text.Encoding.ASCII.GetString(data, 0, index);
            // _status gets everything after the first space of the status line; GenericStatus
            // reads only its first 3 characters.
            string statusLine = headers.Split(new string[] { CRLF }, StringSplitOptions.None)[0];
            ret._status = statusLine.Substring(statusLine.IndexOf(" ", StringComparison.CurrentCulture) +1);
            ret.AddHeadersList(headers);
            
            if (ret._headers.ContainsKey(TRANSFER_ENCODING) && ENCODING_CHUNKED == ret._headers[TRANSFER_ENCODING].ToString())
            {
                // this is a chunked response - parse the body, which is several chunks
                ret._body = ProcessChunkedResponseForLargeFiles(data, ref index);
                
                // If we didn't process all of the headers, add them next
                if (index + 1 < data.Length && (CR != data[index] || LF != data[index + 1]))
                {
                    ret.AddHeadersList(System.Text.Encoding.ASCII.GetString(data, index, data.Length - index));
                }

                // Ensure content length is correct
                if (ret._headers.ContainsKey(CONTENT_LENGTH))
                {
                    ret._headers.Remove(CONTENT_LENGTH);
                }
                ret._headers[CONTENT_LENGTH] = ret._body.Length.ToString(CultureInfo.CurrentCulture);
                ret._headers.Remove(TRANSFER_ENCODING);
            }
            else if (ret._headers.ContainsKey(CONTENT_LENGTH))
            {
                // this response specifies a body length, so just do a copy
                int bodylen = Int32.Parse((string)ret._headers[CONTENT_LENGTH], CultureInfo.CurrentCulture);
                if (bodylen < 0 || bodylen > data.Length - index)
                {
                    throw new ArgumentException(InternalErrors.MALFORMED_RESPONSE);
                }
                ret._body = new byte[bodylen];
                Array.Copy(data, index, ret._body, 0, bodylen);
            }
            else
            {
                // no length or transfer encoding, so the rest of the data is the body
                ret._body = new byte[data.Length - index];
                Array.Copy(data, index, ret._body, 0, ret._body.Length);
            }
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::CreateResponse() END");
            }
            return ret;
        }

        private struct CHUNK
        {
            public int Length;
            public int Offset;

            public CHUNK(int off, int len)
            {
                Offset = off;
                Length = len;
            }
        }

        private static byte[] ProcessChunkedResponseForLargeFiles(byte[] data, ref int index)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::ProcessChunkedResponseForLargeFiles() BEGIN");
            }
            ArrayList chunkInfo = new ArrayList();
            long totalBodyLength = 0;
            while (index < data.Length)
            {
                int chunkLength = 0;

                // Read the chunk length
                chunkLength = getChunkLength(data, ref index);
                if (0 == chunkLength)
                {
                    // last chunk
                    break;
                }

                // record where the data starts and how long it is, and add that to the list
                CHUNK chunk = new CHUNK(index, chunkLength);
                chunkInfo.Add(chunk);
                totalBodyLength += chunkLength;
                // Update the index to skip the chunk data
                index = index + chunkLength;

                // Verify that the chunk data ended with cr/lf
                if (index + 1 < data.Length && CR == data[index] && LF == data[index + 1])
                {
                    index = index + CRLF.Length;
                }
                else
                {
                    throw new ArgumentException(InternalErrors.CHUNK_MISSING_CRLF);
                }
            }
            // now that we know where the pieces are and how long they are, copy them
            byte[] body = new byte[totalBodyLength];
            long currentPositionInBody = 0;
            for (int index2 = 0; index2 < chunkInfo.Count; index2++ )
            {
                CHUNK current = (CHUNK)chunkInfo[index2];
                Array.Copy(data, current.Offset, body, currentPositionInBody, current.Length);
                currentPositionInBody += current.Length;
            }
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPResponse::ProcessChunkedResponseForLargeFiles() END");
            }
            return body;
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
