/*
 * Runs a loopback HTTP proxy that takes requests whose path starts with /http/ or /https/, sends
 * each one over TCP to the host named in that path, and relays the reply back to the client.
 * Unless Device.DummyWebServiceCall is set, both directions are logged through SimulatorWSStub. In
 * dummy mode, the response headers are copied into SimulatorWSStub.ResponseHeaders instead. Start
 * launches a thread running Listen, which binds the first free port from 22234 upward and gives
 * each accepted client its own thread running ProcessRequest. ProcessRequest calls ReadRequest,
 * ForwardRequest, RecieveResponse and ForwardResponse in that order, and each step reads fields
 * the previous one filled. The static acceptRequests flag, listener and activeProxies list are
 * shared by every instance, and the list is always touched under Monitor.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Text;
using System.Windows.Forms;

using log4net;

using OsaSimulator.Core;
using OsaSimulator.Utility;

namespace OsaSimulator.WS {
    /// <summary>
    /// WSHttpProxy class
    /// </summary>
    public class WSHttpProxy : IDisposable {
        #region private/protected member varibles

        private static string reqURL;

        /// <summary>
        /// accept request state
        /// </summary>
        internal static bool acceptRequests = false;

        /// <summary>
        /// Collection for active httpProxy(s)
        /// </summary>
        internal static ArrayList activeProxies = new ArrayList();

        /// <summary>
        /// Thread running Listen; created by Start.
        /// </summary>
        internal static Thread listenerThread;
        /// <summary>
        /// Bound by Listen. Stop calls its Stop, which makes a blocked AcceptTcpClient throw
        /// SocketException so the accept loop can see acceptRequests is false and end.
        /// </summary>
        internal static TcpListener listener;

        /// <summary>
        /// Per-request thread running ProcessRequest; AbortRequest aborts it.
        /// </summary>
        internal Thread activeThread        = null;
        /// <summary>
        /// Set by AbortRequest just before the thread is aborted.
        /// </summary>
        internal bool abort                 = false;
        /// <summary>
        /// Accepted client socket and its stream. ReadRequest reads from the stream and
        /// ForwardResponse writes the reply to it.
        /// </summary>
        internal TcpClient clientConnection = null;
        internal Stream clientStream        = null;

        /// <summary>
        /// Stays null when the request has neither Content-Length nor Transfer-Encoding.
        /// ForwardRequest sends no body in that case.
        /// </summary>
        internal byte[]               requestBody     ;
        internal NameValueCollection  requestHeaders  ;
        internal string               requestFirstLine;
        internal string               clientURL       ;
        internal string               requestMethod   ;
        internal string               rawRequestHeaders;
        /// <summary>
        /// Chunk sizes reported by HttpHelper.ReadToEndChunked. WriteAsBlocks uses them to send the
        /// body to the server in the same chunking.
        /// </summary>
        internal int[]                requestChunks;

        /// <summary>
        /// Target built by ForwardRequest from the client path; its Host is used for the connection
        /// and in the log titles.
        /// </summary>
        internal Uri               serverUri;
        internal string            rawResponseHeaders;
        NameValueCollection        responseHeaders;
        internal byte[]            responseBody;
        internal TcpClient         serverConnection = null;
        Stream                     serverStream     = null;
        /// <summary>
        /// Chunk sizes of a chunked response, replayed by ForwardResponse when writing to the
        /// client.
        /// </summary>
        internal int[]  responseChunks;

        /// <summary>
        /// Static, so it is shared by all proxy threads; every ForwardRequest replaces it, and
        /// ForwardResponse logs through it.
        /// </summary>
        static SimulatorWSStub   simWsStub = null;

        static NameValueCollection reqHeaders = null;
        /// <summary>
        /// Reset by RecieveResponse for each response.
        /// </summary>
        static bool                http100    = false;

        // Logger
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion //private/protected member varibles


        #region public static member varibles
        // port of http proxy listner
        public static int WSproxyPort = 22234;

        #endregion //public static member varibles

        #region constructor
        /// <summary>
        /// Base constructor
        /// </summary>
        public WSHttpProxy()
        {
        }
        #endregion //constructor

        #region public static methods
        /// <summary>
        /// Start the HttpProxy
        /// </summary>
        /// <returns>returns true if not already started.</returns>
        public static bool Start()
        {
            // Returns true only when this call started the listener. A second Start while running
            // returns false and creates no extra thread.
            bool retval = false;

            if( !acceptRequests )
            {
                acceptRequests = true;
                listenerThread = new Thread( new ThreadStart( WSHttpProxy.Listen ) );
                listenerThread.Start();
                retval = true;
            }

            return( retval );
        }

        /// <summary>
        /// Stop the http proxy
        /// </summary>
        /// <returns>Returns true if not already paused</returns>
        public static bool Stop()
        {
            bool retval = false;
            // Only acts while running; a repeated Stop returns false and changes nothing.
            if( acceptRequests )
            {
                acceptRequests = false;
                retval = true;

                // Stops new connections first, so the accept loop in Listen cannot add proxies
                // while the list is being cleared.
                if( listener != null )
                    listener.Stop();

                // Wait for active proxies to complete
                Monitor.Enter( activeProxies );

                // Aborts every in-flight request while holding the lock, so no entry can be added
                // or removed meanwhile.
                foreach( object o in activeProxies )
                {
                    WSHttpProxy proxy = o as WSHttpProxy;
                    if( proxy != null )
                        proxy.AbortRequest();
                }

                // Empties the list here. ProcessRequest removes itself only while acceptRequests
                // is true, so after Stop nothing else would clear these entries.
                while( activeProxies.Count > 0 )
                    activeProxies.RemoveAt(0);

                Monitor.Exit( activeProxies );
            }

            return ( retval );
        }

        /// <summary>
        /// Listen for incoming requests
        /// </summary>
        public static void Listen()
        {
            // Create the listener on port
            WSproxyPort = 22234;
            // Tries ports 22234 to 22242, nine in all. For example, if 22234 and 22235 are taken,
            // the loop binds 22236 and WSproxyPort keeps that value.
            bool result = false;
            while (!result && WSproxyPort < 22243)
            {
                try
                {
                    listener = new TcpListener(IPAddress.Loopback, WSproxyPort);
                    listener.Start();
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ex.Message, ex);
                    }
                    Console.WriteLine(ex.Message);
                    // Any bind failure moves on to the next port. WSproxyPort then tells which
                    // port was finally used.
                    WSproxyPort++;
                    continue;
                }
                catch (System.ArgumentOutOfRangeException ex)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ex.Message, ex);
                    }
                    Console.WriteLine(ex.Message);
                    WSproxyPort++;
                    continue;
                }
                catch (System.InvalidOperationException ex)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ex.Message, ex);
                    }
                    Console.WriteLine(ex.Message);
                    WSproxyPort++;
                    continue;
                }
              
                result = true;
                break;
            }
           
            // The port reaches 22243 only when none of the nine could be bound. The user is told
            // and the whole process exits.
            if (WSproxyPort >= 22243)
            {
                MessageBox.Show(Device.ControlPanel,
                    Generic.ErrorMessagePortsBusy, Generic.ApplicationTitle, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                
                if (log.IsInfoEnabled)
                {
                    log.Info("All ports in use.");
                    log.Info("HTTPProxy::HTTPProxy() END ");
                }
                System.Environment.Exit(0);
                return;
            }
            // Wait for connections
            while( acceptRequests )
            {
                try
                {
                    // A fresh instance per connection holds that connection's request and response
                    // state.
                    WSHttpProxy proxy     = new WSHttpProxy();
                    proxy.clientConnection  = listener.AcceptTcpClient();
                    // acceptRequests is checked again under the lock. A connection accepted while
                    // Stop runs then gets no thread and is not added to the list Stop has just
                    // emptied.
                    Monitor.Enter( activeProxies );                                  
                    if( acceptRequests )
                    {                       
                        activeProxies.Add( proxy );                        
                        proxy.activeThread = new Thread(new ThreadStart( proxy.ProcessRequest ) );
                        proxy.activeThread.Start();
                    }
                    Monitor.Exit( activeProxies );
                    
                }
                catch( SocketException )
                {
                }
            }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Abort the http request
        /// </summary>
        protected void AbortRequest()
        {
            // Set abort state then kill the thread
            abort = true;
            // Thread.Abort raises ThreadAbortException inside ProcessRequest. Its catch swallows
            // it and its finally closes both sockets.
            activeThread.Abort();
            
        }

        /// <summary>
        /// Service the incoming request
        /// </summary>
        protected void ProcessRequest()
        {
            // Each step returns false to end the chain early. Any exception, including an abort,
            // just abandons the request, and the finally block still closes the sockets.
            try
            {
                // Get the request headers / request body from client
                if( ReadRequest() )
                {
                    // Forward the request to the Origional Server
                    if( ForwardRequest() )
                    {
                        // Read the response from the server
                        if( RecieveResponse() )
                        {
                            // Close connection to server
                            if( serverConnection != null )
                            {
                                // The server socket is closed and set to null before replying to
                                // the client. This keeps the finally block from closing it a
                                // second time.
                                if( serverConnection.Connected )
                                {
                                    serverConnection.Client.Close();
                                    serverConnection.Close();
                                }
                                serverConnection = null;
                            }

                            // Send the response to the client
                            ForwardResponse();
                        }
                    }
                }
            }
            catch( Exception )
            {
                // Thread aborted
                // Abandon the request
            }
            finally
            {
                // Runs on success, failure and abort alike, so both sockets are released on every
                // path.
                if( serverConnection != null )
                {
                    if( serverConnection.Connected )
                        serverConnection.Client.Close();
                    serverConnection.Close();
                }

                if( clientConnection != null )
                {
                    // Lingers up to 1000 ms so bytes already written to the client can still be
                    // sent before the socket closes.
                    clientConnection.Client.Close( 1000 );
                    clientConnection.Close();
                }
            }

            // Removal only happens while running; after Stop the list has already been emptied.
            if (acceptRequests)
            {
                Monitor.Enter( activeProxies );
                activeProxies.Remove(this);
                Monitor.Exit( activeProxies );
            }
        }

        #region Helper Method
        /// <summary>
        /// Conjures the request as it was sent by the client
        /// </summary>
        protected bool ReadRequest()
        {
            requestBody = null;
            // The stream is kept in a field because ForwardResponse later writes the reply to it.
            clientStream = clientConnection.GetStream();

            // Read the incoming request
            BinaryReader reader = new BinaryReader( clientStream );
            // ReadHeaders returns the raw header block, starting with the request line. GetHeaders
            // parses that block into the collection.
            rawRequestHeaders = HttpHelper.ReadHeaders( reader );
            requestHeaders = HttpHelper.GetHeaders( rawRequestHeaders );

            // The request line runs up to the first CRLF, e.g. "POST /http/host:8080/svc
            // HTTP/1.1". Splitting on spaces then gives the method and the path.
            requestFirstLine = rawRequestHeaders.Substring(0, rawRequestHeaders.IndexOf("\r\n"));
            
            // Get URL from request line
            string[] words = requestFirstLine.Split(' ');
            requestMethod = words[0];
            clientURL = words[1];

            // The check is case-insensitive. The client gets an interim "100 Continue" so it sends
            // its body, while the Expect header itself is still forwarded to the server.
            if (requestHeaders["Expect"] != null && requestHeaders["Expect"].ToString().ToLower(CultureInfo.InvariantCulture).CompareTo("100-continue") == 0)
            {
                // Return HTTP100 OK response
                string http100Reply = "HTTP/1.1 100 Continue\r\n\r\n";
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(http100Reply);
                clientStream.Write(bytes, 0, bytes.Length);
            }

            // No Content, no body to forward
            if( string.IsNullOrEmpty( requestHeaders["Content-Length"] ) && 
                string.IsNullOrEmpty( requestHeaders["Transfer-Encoding"] ) )
            {
                return true;
            }

            // Content-Length wins when both headers are present.
            if (!string.IsNullOrEmpty(requestHeaders["Content-Length"]))
            {
                // Read in specified number of bytes
                long bytesRemaining;
                // A Content-Length that does not parse leaves requestBody null, and the method
                // still returns true.
                if (long.TryParse(requestHeaders["Content-Length"], out bytesRemaining))
                {
                    requestBody = new byte[bytesRemaining];
                    long bytesRead = 0;
                    try
                    {
                        while (bytesRead < bytesRemaining)
                        {
                            // Read may return fewer bytes than asked, so the loop continues from
                            // the current offset. For example, Content-Length 1000 could arrive as
                            // 600 then 400.
                            int bytes = reader.Read(requestBody, (int)bytesRead, (int)(bytesRemaining - bytesRead));
                            // Socket closed?
                            if (bytes == 0)
                            {
                                // Zero bytes means the client closed before the full body arrived.
                                return (false);
                            }
                            bytesRead += bytes;
                        }
                    }
                    catch (IOException)
                    {
                        return (false);
                    }
                }
            }
            else if( !string.IsNullOrEmpty( requestHeaders["Transfer-Encoding"] ) )
            {
                // Read in chunked body
                requestBody = HttpHelper.ReadToEndChunked(reader, out requestChunks);
            }

            return( true );
        }

        /// <summary>
        /// ForwardRequest method
        /// </summary>
        /// <returns></returns>
        protected bool ForwardRequest()
        {
            // Create a connection to the server
            serverConnection = new TcpClient();

            // Get URI From
            string url = string.Empty;
            if( clientURL.ToLower(CultureInfo.InvariantCulture).StartsWith( "/http/" ) )
                url = "http://" + clientURL.Substring(6);
            else if( clientURL.ToLower(CultureInfo.InvariantCulture).StartsWith( "/https/" ))
                url = "http://" + clientURL.Substring( 7 );
            else
                return (false);
                                   
            simWsStub = new SimulatorWSStub();

            // With no port in the URL, Uri uses 80.
            serverUri = new Uri( url );

            // Replace the absolute path in the request line
            string serverHeader = requestFirstLine.Replace( clientURL, serverUri.PathAndQuery );

           

            // Host is set to the bare host name, without the port.
            requestHeaders[ "Host" ] = serverUri.Host;
            // Headers are rebuilt from the parsed collection rather than copied raw. A header that
            // appeared several times comes out as one comma-joined line.
            foreach( string h in requestHeaders.AllKeys )
            {
                serverHeader += "\r\n" + h + ": " + requestHeaders[h];                
            }
            

            // An empty line ends the header block.
            serverHeader += "\r\n\r\n";

            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(serverHeader);

           

            // Logging is skipped in dummy mode; the request is still sent to the server.
            if (!Device.DummyWebServiceCall)
            {

                StringBuilder sb = new StringBuilder();
                // SOAPAction may be missing, and GetMethodName turns null into an empty name.
                string titleString = requestHeaders["SOAPAction"];
                titleString = GetMethodName(titleString, Generic.WSCallLog_RequestString);

                titleString += "[MFP >>>> " + serverUri.Host + "]";
                sb.AppendLine(titleString);
                sb.AppendLine("---");

                byte[] prefixBytes = System.Text.Encoding.ASCII.GetBytes(sb.ToString());
                byte[] suffixBytes = System.Text.Encoding.ASCII.GetBytes("\r\n---\r\n");
                // A missing body is logged as an empty array, because MergeByteArrays throws on
                // any null element.
                byte[] logArray = MergeByteArrays(new object[] { prefixBytes, bytes, requestBody ?? new byte[0], suffixBytes });
                simWsStub.LogData("WsLog", logArray);

            }
            // Connect to server
            serverConnection.Connect( serverUri.Host, serverUri.Port );
            serverStream = serverConnection.GetStream();
            // Headers go first; the body, if any, follows either raw or rebuilt in its original
            // chunk sizes.
            serverStream.Write( bytes, 0, bytes.Length );


            // Is there a request body to send
            if (requestBody == null)
            {
                return( true );
            }

            // Send request as blocks
            if (requestHeaders[ "Transfer-Encoding" ] == null )
                serverStream.Write( requestBody, 0, requestBody.Length );
            else
                HttpHelper.WriteAsBlocks( serverStream, requestBody, 0, requestBody.Length, requestChunks);

            return( true );
        }

        /// <summary>
        /// RecieveResponse method
        /// </summary>
        /// <returns></returns>
        protected bool RecieveResponse()
        {
            // Reads from the server socket that ForwardRequest opened, so it must run after
            // ForwardRequest.
            http100 = false;
            // Put the incoming stream into a binary reader
            BinaryReader reader = new BinaryReader( serverStream );

            string statusLine;
            string statusCode;
            // Interim responses are skipped. If the server sends "HTTP/1.1 100 Continue" then
            // "HTTP/1.1 200 OK", only the second is kept in rawResponseHeaders and
            // responseHeaders.
            do
            {
                rawResponseHeaders = HttpHelper.ReadHeaders( reader );
                responseHeaders = HttpHelper.GetHeaders( rawResponseHeaders );

                int n = rawResponseHeaders.IndexOf("\r\n");
                // A header block without CRLF has no status line, so the response is treated as
                // failed.
                if (0 > n)
                {
                    return (false);
                }

                statusLine = rawResponseHeaders.Substring(0,n);

                // Get status code
                string[] responseFirstLineComponents = statusLine.Split(' ');
                // The status code is the second space-separated token of the status line.
                statusCode = responseFirstLineComponents[1];

             }while(statusCode == "100");



            // No content
            if( string.IsNullOrEmpty( responseHeaders[ "Content-Length" ] ) &&
                string.IsNullOrEmpty( responseHeaders[ "Transfer-Encoding" ] ) )
            {
                // No length and no chunking means a header-only response; responseBody stays null.
                return( true );
            }

            // Read in Content-Length
            if (!string.IsNullOrEmpty(responseHeaders["Content-Length"]))
            {
                long bytesRemaining;
                // Same bounded read as for the request body; a short read or IOException returns
                // false.
                if (long.TryParse(responseHeaders["Content-Length"], out bytesRemaining))
                {
                    responseBody = new byte[bytesRemaining];
                    long bytesRead = 0;
                    try
                    {
                        while (bytesRead < bytesRemaining)
                        {
                            int bytes = reader.Read(responseBody, (int)bytesRead, (int)(bytesRemaining - bytesRead));
                            // Socket closed?
                            if (bytes == 0)
                            {
                                return (false);
                            }
                            bytesRead += bytes;
                        }
                    }
                    catch (IOException)
                    {
                        return (false);
                    }
                }
            }
            else if( !string.IsNullOrEmpty( responseHeaders[ "Transfer-Encoding" ] ) )
            {
                // Read in chunked body
                responseBody = HttpHelper.ReadToEndChunked( reader, out responseChunks );

                // A null result from the chunked reader counts as a failed read.
                if (responseBody == null)
                {
                    return (false);
                }
            }
            return( true );
        }

        /// <summary>
        /// ForwardRespnose method
        /// </summary>
        /// <returns></returns>
        protected bool ForwardResponse()
        {
            // Send the response headers to the client
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes( rawResponseHeaders );
            // The server's header block is sent unchanged, including any Transfer-Encoding. That
            // is why a chunked body is sent back in its original chunks below.
            clientStream.Write( bytes, 0, bytes.Length );

            // Send the response body to the client
            if (responseBody == null)
                responseBody = new byte[0];
            // responseBody is never null here, so both branches and the log below can rely on it.
            if (responseHeaders["Transfer-Encoding"] == null)
                clientStream.Write( responseBody, 0, responseBody.Length );
            else
                HttpHelper.WriteAsBlocks( clientStream, responseBody, 0, responseBody.Length, responseChunks);


            #region 1058 Change Remove WebService Call Log
            // In dummy mode the response headers are stored instead of logged.
            if (Device.DummyWebServiceCall)
            {
             
                // Receives the raw header bytes, not the body.
                SaveDummyCallResponseHeader(bytes);
           
            }
            else
            {

                StringBuilder sb = new StringBuilder();
                string titleString = requestHeaders["SOAPAction"];
                titleString = GetMethodName(titleString, Generic.WSCallLog_ResponseString);

                // The title shows the reverse direction of the request log, server to device.
                titleString += "[" + serverUri.Host + " >>>> MFP]";

                sb.AppendLine(titleString);
                sb.AppendLine("---");

                byte[] prefixBytes = System.Text.Encoding.ASCII.GetBytes(sb.ToString());
                byte[] suffixBytes = System.Text.Encoding.ASCII.GetBytes("\r\n---\r\n");
                // Order of the log entry: title and separator, raw headers, body, closing
                // separator.
                byte[] logArray = MergeByteArrays(new object[] { prefixBytes, bytes, responseBody, suffixBytes });
                simWsStub.LogData("WsLog", logArray);

            }
            #endregion
            // Always returns true; write failures surface as exceptions caught in ProcessRequest.
            return( true );
        }
        #endregion


        #region private static methods
        /// <summary>
        /// The first pass checks every element and sums their lengths; the second copies them in
        /// order. For lengths 3, 5, 0 and 2, total is 10 and the copies start at offsets 0, 3, 8
        /// and 8.
        /// </summary>
        protected static byte[] MergeByteArrays( object[] arrays )
        {
            int i = 0;
            int total = 0;

            if (arrays == null)
            {
                throw new ArgumentNullException("arrays", Resource.ResourceManager["INVARGS"]);
            }

            // Check inputs / compute array size
            foreach( object o in arrays )
                if( o is byte[] )
                    total += ((byte[])o).Length;
                else
                {

                    // A null element also lands here, because null is not a byte[].
                    throw new ArgumentException("arrays");

                }

            byte[] merged = new byte[total];

            // Copy Arrays
            foreach( object o in arrays )
                i = AppendBytes( (byte[])o, merged, i );

            return( merged );
        }

        /// <summary>
        /// Copies source into dest at offset and returns the next free offset. dest must have room
        /// for source.Length more bytes.
        /// </summary>
        protected static int AppendBytes( byte[] source, byte[] dest, int offset )
        {
            if (source == null)
            {
                throw new ArgumentNullException("source", Resource.ResourceManager["INVARGS"]);
            }

           
                Array.Copy( source, 0, dest, offset, source.Length );
                
           
            return( offset + source.Length );
        }


        /// <summary>
        /// SaveDummyCallResponseHeader
        /// </summary>
        /// <param name="respBody"></param>
        private static void SaveDummyCallResponseHeader(byte[] respBody)
        {

            try
            {
                // Splitting on CR and LF with empties removed gives one entry per header line.
                // Entry 0 is the status line and is skipped.
                string response = Encoding.ASCII.GetString(respBody);
                string [] replyStrs = response.Split(new char[] { '\r', '\n' },
                                                      StringSplitOptions.RemoveEmptyEntries);

                NameValueCollection replyHeaders = SimulatorWSStub.ResponseHeaders;
                for (int i = 1; i < replyStrs.Length; i++)
                {
                    // Splits at the first colon, so "Content-Type: text/xml; charset=utf-8" gives
                    // field "Content-Type" and value "text/xml; charset=utf-8". A line without a
                    // colon gives pos -1 and throws ArgumentOutOfRangeException, which stops the
                    // loop and is logged.
                    int pos = replyStrs[i].IndexOf(":");
                    string field = replyStrs[i].Substring(0, pos);
                    string val = replyStrs[i].Substring(pos+1).Trim();
                    // The indexer replaces any earlier value for the same field.
                    replyHeaders[field] = val;
                }
                 
                     
            }
            catch (ArgumentNullException ex)
            {
                // ArgumentNullException, ArgumentOutOfRangeException and DecoderFallbackException
                // all derive from ArgumentException, so they must be caught before it.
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
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }


        }







        #region 1058 Change Remove WebService Call Log
        /// <summary>
        /// Same as GetMethodName, using the response label.
        /// </summary>
        private static string MethodNameInfo(string methodTitle)
        {
            return GetMethodName(methodTitle, Generic.WSCallLog_ResponseString);
        }

        private static string GetMethodName(string methodName,string message)
        {
            string startMessage = string.Empty;
            // Null becomes empty, and the namespace prefix is stripped from the SOAPAction value.
            methodName = (methodName ?? string.Empty).Replace("urn:schemas-sc-jp:mfp:osa-1-1/", "");
            DateTime dt = DateTime.Now;
            // Timestamp from local time in invariant culture: day/abbreviated month/year, then
            // hours:minutes:seconds:milliseconds.
            string date = dt.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + " " + dt.ToString("HH:mm:ss:fff", CultureInfo.InvariantCulture);
            startMessage += "\r\n\r\n";

            // Builds "@ [timestamp] Name (label) ", with any quote characters removed from the
            // name.
            startMessage = "@ [" + date + "] " + methodName.Replace("\"", string.Empty)
                + " (" + message + ") ";

            // Pads the title to 64 characters; longer titles are left as they are.
            while (startMessage.Length < 64)
            {
                startMessage += " ";
            }
            return startMessage;
            
        }

        #endregion
       
        #endregion //private static methods

        #endregion // other methods


        #region IDisposable member

        /// <summary>
        /// Stop is static, so disposing any instance shuts down the whole proxy and aborts every
        /// active request.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    WSHttpProxy.Stop();
                }
            }
            catch (ObjectDisposedException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared here; finalization is still suppressed after explicit
            // disposal.
            GC.SuppressFinalize(this);              
        }

        #endregion
    }
}   
