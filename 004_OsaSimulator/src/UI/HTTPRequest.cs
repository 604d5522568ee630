/*
 * Holds one HTTP request as method, URL, headers and body: it is built by parsing raw request text
 * and turned back into text by ToString. Every constructor that takes data funnels into
 * initialize_HTTPRequest. The stream and byte-array forms decode UTF-8 first and log and swallow
 * their errors, while the string forms let parse errors reach the caller. Parsing splits off the
 * body, reads the request line, rewrites the URL through HTTPProxy.UnMapUrl and, for loopback or
 * dotless hosts, swaps in a resolved address, then collects headers. The properties expose these
 * parts for change before ToString or ToByteArray serialize them.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

using log4net;

namespace OsaSimulator.UI
{
    public class HTTPRequest
    {
        #region Private Attributes
        /// <summary>
        /// Maps header name to value. Names are compared case-sensitively, and repeated headers are
        /// merged into one comma-separated value.
        /// </summary>
        private Hashtable _headers = new Hashtable();
        /// <summary>
        /// Starts empty so ToString's length check works for requests that had no body.
        /// </summary>
        private string _body = "";
        private string _method = "";
        private string _url = "";
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
        #region Constructors
        /// <summary>
        /// Every part stays empty until set through the properties.
        /// </summary>
        public HTTPRequest()
        {
        }

        /// <summary>
        /// Reads the whole stream in one Read of request.Length bytes, so the stream must report
        /// its length. A stream that cannot raises NotSupportedException, which is logged like the
        /// other listed failures. On any caught failure the object keeps whatever parts were parsed
        /// before it.
        /// </summary>
        public HTTPRequest(
            System.IO.Stream request)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPRequest::HTTPRequest(Stream reqStrm) Begin");
            }
            // Null is rejected before the try, so this ArgumentNullException does reach the
            // caller.
            if (request == null)
            {
                throw new ArgumentNullException("reqStrm", Resource.ResourceManager["INVARGS"]);
            }
            try
            {
                byte[] data = new Byte[request.Length];
                request.Read(data, 0, (int)request.Length);
                string input = System.Text.Encoding.UTF8.GetString(data);

                this.initialize_HTTPRequest(input, false);
            }
            catch (ArgumentNullException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (DecoderFallbackException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (ArgumentException ex)
            {
                // Also catches the malformed-request and HTTP-version errors thrown by
                // initialize_HTTPRequest. It sits after its subclasses because C# rejects a
                // base-type catch placed before a derived one.
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (IOException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (NotSupportedException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (ObjectDisposedException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPRequest::HTTPRequest(Stream reqStrm) END");
            }
        }

        /// <summary>
        /// Works like the stream form without the read. Null data makes UTF8.GetString throw
        /// ArgumentNullException, which is logged, so the object stays empty.
        /// </summary>
        public HTTPRequest(
            Byte[] data) 
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPRequest::HTTPRequest(byte[] data) Begin");
            }
            try
            {
                string input = System.Text.Encoding.UTF8.GetString(data);
                this.initialize_HTTPRequest(input, false);
            }
            catch (ArgumentNullException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (DecoderFallbackException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (ArgumentException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPRequest::HTTPRequest(byte[] data) END");
            }
        }

        /// <summary>
        /// There is no catch here: a malformed request or a non-1.1 version throws
        /// ArgumentException to the caller, and null data fails at the first IndexOf.
        /// </summary>
        public HTTPRequest(
            string data) 
        {
            this.initialize_HTTPRequest(data, false);
        }
        public HTTPRequest(
            string data,
            bool secure)
        {
            this.initialize_HTTPRequest(data, secure);
        }
        #endregion

        #region Methods

        /// <summary>
        /// The order of steps matters: body first, then request line, then URL rewriting, then
        /// method and headers. _body may already be set when a later step throws. Failures in URL
        /// rewriting are logged and parsing still goes on to the headers, with _url left at its
        /// last assigned value.
        /// </summary>
        private void initialize_HTTPRequest(
            string reqData,
            bool secure) 
        {
            if (log.IsInfoEnabled)
            {
                log.Info(" HTTPRequest::initialize_HTTPRequest() Begin ");
            }
            // A blank line at position 0 is not treated as the start of a body.
            int PosBodyStart = reqData.IndexOf("\r\n\r\n");

            if (PosBodyStart > 0)
            {
                _body = reqData.Substring(PosBodyStart + 4);
                // Keeps the CRLF of the last header so the header regex, which needs a trailing
                // \r\n, still matches it. For example, "GET /a HTTP/1.1\r\nHost: x\r\n\r\nhi"
                // gives body "hi" and leaves "GET /a HTTP/1.1\r\nHost: x\r\n".
                reqData = reqData.Substring(0, PosBodyStart + 2);
            }

            // The first line is the request line; everything after it is header text only.
            int posStart = reqData.IndexOf("\r\n");
            if (posStart == -1)
            {
                throw new ArgumentException(InternalErrors.MALFORMED_REQUEST);
            }
            string request = reqData.Substring(0, posStart);
            reqData = reqData.Substring(posStart + 2);
            //parse request
            Match reqMatch = Regex.Match(request, @"((?:GET)|(?:POST))\s(\S+)\sHTTP/1\.(\d)");
            //check is HTTP/1.0 - not supported
            if (reqMatch.Result("$3") != "1")
            {
                // Only GET or POST with HTTP/1.1 passes. For example, "GET /a HTTP/1.0" stops here
                // after _body was already set.
                throw new ArgumentException(InternalErrors.HTTP11_SUPPORTED);
            }
            try
            {
                _url = reqMatch.Result("$2");
                
                string urlPrefix = "http://";
                if (secure)
                {
                    urlPrefix = "https://";
                }
                
                if (_url.IndexOf("Protocol=") > 0)
                {
                    urlPrefix = _url.Substring(_url.LastIndexOf("Protocol=") + "Protocol=".Length);
                    if (urlPrefix.IndexOf("&") >= 0)
                    {
                        urlPrefix = urlPrefix.Substring(0, urlPrefix.IndexOf("&"));
                    }

                    urlPrefix = urlPrefix + "://";
                }

                // UnMapUrl receives the chosen scheme prefix. Its result must be an absolute URI
                // for the Uri below; otherwise UriFormatException sends control to the catch and
                // _url keeps that result.
                this._url = HTTPProxy.UnMapUrl(this._url, urlPrefix);
                Uri uri = new Uri(this._url);
                if (uri.IsFile)
                {
                    // Mono reads a bare path as a file URI where .NET Framework throws: keep it relative.
                    throw new UriFormatException(this._url);
                }
                if (uri.IsLoopback)
                {
                    string hostName = Dns.GetHostName();
                    IPHostEntry hostEntries = Dns.GetHostByName(hostName);
                    string hostAddress = hostEntries.AddressList[0].ToString();
                    string port = string.Empty;
                    if (80 != uri.Port)
                    {
                        port = ":" + uri.Port.ToString(CultureInfo.InvariantCulture);
                    }

                    this._url = urlPrefix + hostAddress + port + uri.AbsolutePath + uri.Query;
                }
                else if (uri.Host.IndexOf(".") < 0)
                {
                    // A host without a dot is resolved through DNS and replaced by its first IPv4
                    // address. With no IPv4 address it uses the resolved host name if one is
                    // given, else keeps the original host. A failed lookup throws SocketException,
                    // caught below, leaving _url as UnMapUrl returned it.
                    IPHostEntry dnsEntry = Dns.Resolve(uri.Host);
                    string host = uri.Host;

                    bool ipv4 = false;
                    foreach (IPAddress addr in dnsEntry.AddressList)
                    {
                        if (addr.AddressFamily == AddressFamily.InterNetwork)
                        {
                            host = addr.ToString();
                            ipv4 = true;
                            break;
                        }
                    }

                    if (!ipv4 && !string.IsNullOrEmpty(dnsEntry.HostName))
                    {
                        host = dnsEntry.HostName;
                    }

                    string port = string.Empty;
                    if (80 != uri.Port)
                    {
                        port = ":" + uri.Port.ToString(CultureInfo.InvariantCulture);
                    }
                    this._url = urlPrefix + host + port + uri.AbsolutePath + uri.Query;
                }
            }
            catch (ArgumentNullException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (UriFormatException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (InvalidOperationException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (SocketException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            catch (NotSupportedException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            } 
            {
                // Runs whether or not the URL block above succeeded.
                try
                {
                    _method = reqMatch.Result("$1");
                    //split header into name/value pairs
                    MatchCollection matches = Regex.Matches(reqData, "(.+): (.+)\r\n");
                    // Each header must end in \r\n, which the body split keeps for the last one.
                    // The greedy name group ends at the last ": " on a line, so "A: b: c" gives
                    // name "A: b" and value "c".
                    foreach (Match match in matches)
                    {
                        string headerName = (string)(match.Result("$1"));
                        string headerValue = (string)(match.Result("$2"));
                        if (_headers.ContainsKey(headerName))
                        {
                            // A repeated name appends to the stored value, so lines "Accept: a"
                            // and "Accept: b" give "a, b".
                            headerValue = (string)_headers[headerName] + ", " + headerValue;
                        }
                        _headers[headerName] = headerValue;
                    }
                }
                catch (NotSupportedException ex)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ex.Message, ex);
                    }
                }
                if (log.IsInfoEnabled)
                {
                    log.Info(" HTTPRequest::initialize_HTTPRequest() END");
                }
            }
        }

        /// <summary>
        /// Adds text to the end of the body with no separator; nothing else changes.
        /// </summary>
        public void Append(string value)
        {
            this._body += value;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Returns the live table, so changes made through it appear in ToString. Hashtable
        /// enumeration order is unspecified, so headers may be written in a different order than
        /// they were parsed.
        /// </summary>
        public Hashtable Headers
        {
            get
            {
                return _headers;
            }
        }

        public string Body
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
        public string Method
        {
            get
            {
                return _method;
            }
            set
            {
                _method = value;
            }
        }

        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }
        #endregion

        /// <summary>
        /// Always writes HTTP/1.1, whatever was parsed, followed by each header as name, colon,
        /// value and CRLF. A blank line follows, then the body if it is non-empty. Merged duplicate
        /// headers come out as a single line.
        /// </summary>
        public override string ToString()
        {
            if (log.IsInfoEnabled)
            {
                log.Info(" HTTPRequest::ToString() BEGIN");
            }
            //output request line
            StringBuilder output = new StringBuilder(_method);
            output.Append(" ");
            output.Append(this._url);
            output.Append(" HTTP/1.1\r\n");

            //output all headers
            foreach (String key in this._headers.Keys)
            {
                output.Append(key);
                output.Append(": ");
                output.Append((string)(this._headers[key]));
                output.Append("\r\n");
            }
            output.Append("\r\n");

            if (this._body.Length > 0)
            {
                output.Append(this._body);
            }
            if (log.IsInfoEnabled)
            {
                log.Info(" HTTPRequest::ToString() END");
            }
            return output.ToString();
        }

        /// <summary>
        /// UTF-8 matches the decoding used by the byte-array and stream constructors.
        /// </summary>
        public byte[] ToByteArray()
        {
            return (System.Text.Encoding.UTF8.GetBytes(this.ToString()));
        }
    }
}
