/*
 * Logs SOAP traffic to a remote simulator service, but only while that service's configuration
 * query returns "true". When logging is on, ChainStream keeps the real message stream and hands
 * the runtime an in-memory buffer. ProcessMessage fills that buffer from the real stream before
 * deserialization, and after serialization copies it back to the real stream. At each of those two
 * stages it sends a timestamped banner line, selected HTTP headers and the raw message text to the
 * remote log through the static proxy in SoapLoggerInterface. The runtime calls GetInitializer and
 * Initialize first, then ChainStream, then ProcessMessage once per stage, and SoapStream and
 * TempStream carry the two streams between those calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using System.Web.Services.Protocols;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Web;



namespace Logging
{
    /// <summary>
    /// SOAP Logger
    /// </summary>
    public class SoapLogger : SoapExtension
    {
        /// <summary>
        /// Configuration key that GetLogStatus passes to QueryConfig; logging runs only when the
        /// reply is exactly "true".
        /// </summary>
        private const string WsLogEnabled = "SimulatorConfig/WSLogEnabled";
        /// <summary>
        /// Set by Initialize from the value GetInitializer returned, which is the attribute's
        /// LogFile; it is null when the attribute had no log location.
        /// </summary>
        private string LogFile = "";
        /// <summary>
        /// Method names GetDirectionString marks "&lt;&lt;&lt;&lt;" for a request and "--&gt;&gt;"
        /// for a response.
        /// </summary>
        private static String[] appToSim = new string[] { "CreateJob", "CancelJob", "ExecuteJob", "CloseJob", "NotifyReadEnd", "Subscribe", "EnableDevice", "GetJobSettableElements", "GetTotalCounters", "SetJobElements", "GetJobStatus", "GetJobResults", "ShowScreen", "GetLoginUser", "ReserveJob", "GetDeviceSettings", "SetDeviceContext" };
        /// <summary>
        /// Method names GetDirectionString marks "&gt;&gt;&gt;&gt;" for a request and "&lt;&lt;--"
        /// for a response; a name found in neither list gets no arrow.
        /// </summary>
        private static String[] simToApp = new string[] { "Hello", "Authenticate", "Authorize", "NotifyUserCredentials", "GetUserInfo", "Event" };


        #region Private Vars
        /// <summary>
        /// Soap Stream which the Soap Extension uses
        /// </summary>
        private Stream SoapStream;

        /// <summary>
        /// Temporary Stream that Logs the Incoming Data
        /// </summary>
        private Stream TempStream;
        #endregion

        /// <summary>
        /// This method returns the current SimulatorWS.WSLogEnabled status.
        /// </summary>
        /// <returns>The current status. (true | false)</returns>
        private string GetLogStatus()
        {
            // The result is "false" when no proxy can be obtained and an empty string when one of
            // the caught exceptions occurs; callers compare against "true", so both of these turn
            // logging off.
            try
            {
                var wslogStatus = "false";

                //Call InitializeWS for delayed initialization
                if (null == SoapLoggerInterface.OsaSimulatorWS)
                {
                    // Creates the remoting proxy on first use; InitializeWS only assigns it when
                    // it is still null, so an existing proxy is kept.
                    SoapLoggerInterface.InitializeWS();
                }

                if (null != SoapLoggerInterface.OsaSimulatorWS)
                {
                    // This remote call is where connection problems surface, as the remoting or
                    // socket exceptions caught below.
                    wslogStatus = SoapLoggerInterface.OsaSimulatorWS.QueryConfig(WsLogEnabled);
                }
                
                return wslogStatus;
            }
            catch (ArgumentNullException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (ArgumentException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (ObjectDisposedException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.Security.SecurityException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (IOException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (XmlException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.Xml.XPath.XPathException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.Runtime.Remoting.RemotingException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                Trace.WriteLine(e.Message);
            }

            // Reached only after a caught exception; the empty string reads as "logging off" to
            // every caller.
            return string.Empty;
        }

        public override Object GetInitializer(Type serviceType)
        {
            // Provides no per-type initializer, so if the runtime uses this overload, Initialize
            // sets LogFile to null.
            return null;
        }
        /// <summary>
        /// Intilializes soap extension using the LogFileName from the attribute 
        /// </summary>
        /// <param name="methodInfo"></param>
        /// <param name="attribute"></param>
        /// <returns>The name of the Log File</returns>
        public override Object GetInitializer(System.Web.Services.Protocols.LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            //Return the filename from the Attribute object
            return ((SoapLoggerAttribute)attribute).LogFile;
        }
        /// <summary>
        /// Receives the initialzier returned by GetInitializer. 
        /// The initializer is given the method details alond with the Context
        /// </summary>
        /// <param name="initializer">The name of the Log file</param>
        public override void Initialize(Object initializer)
        {
            // A null initializer stays null here; the cast only fails for a non-string object.
            LogFile = (string)initializer;
        }

        /// <summary>
        /// Overriden method where the stream is chained.
        /// The chaining can be done according to the message stage.
        /// </summary>
        /// <param name="stream">The stream that is passed in</param>
        /// <returns>The changed stream</returns>
        public override Stream ChainStream(Stream stream)
        {
            // Decides once per message whether to intercept. When logging is on, the runtime reads
            // and writes TempStream instead of the network stream. When it is off, TempStream
            // stays null and ProcessMessage returns immediately.
            if (GetLogStatus().CompareTo("true") == 0)
            {
                SoapStream = stream;
                TempStream = new MemoryStream();
                return TempStream;
            }
            return stream;
        }

        /// <summary>
        /// Copies the Contents of the source stream to the destination steam
        /// </summary>
        /// <param name="src">The source stream to copy from</param>
        /// <param name="dest">The destination stream to copy to</param>
        public void CopyTextStream(Stream src, Stream dest)
        {
            try
            {	//Read all data from the Source Stream to a TextReader
                // Reads src from its current position to the end and writes it to dest with
                // WriteLine, so one newline is appended. For example, a 100-character body arrives
                // as 100 characters plus Environment.NewLine. The reader and writer are flushed
                // but not disposed, which leaves both underlying streams open. A caught exception
                // can leave dest partly written.
                TextReader tr = new StreamReader(src);
                //Get Written Data from the Destination Stream to a TextWriter
                TextWriter tw = new StreamWriter(dest);
                //Write the data from the TextReader to the TextWriter
                tw.WriteLine(tr.ReadToEnd());
                //Flush the Data
                tw.Flush();
            }
            catch (FormatException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (DirectoryNotFoundException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (FileNotFoundException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (PathTooLongException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (OutOfMemoryException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (IOException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (ArgumentOutOfRangeException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (ArgumentNullException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (ArgumentException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.Security.SecurityException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (ObjectDisposedException e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Handles two stages. At BeforeDeserialize it fills the buffer from the incoming stream,
        /// rewinds it for the deserializer and optionally logs it. At AfterSerialize it optionally
        /// logs the buffer and then, in finally, copies it to the outgoing stream.
        /// </summary>
        public override void ProcessMessage(SoapMessage message)
        {
            // Logging is re-read within each stage, so switching it off mid-message stops logging
            // while the copies between the real and temporary streams still happen.
            if (null == TempStream)
            {
                return;
            }
            // Records that the buffer was filled, so finally rewinds it for the deserializer even
            // if logging threw.
            var streamWrite = false;

            try
            {
                // get header information
                System.Collections.Specialized.NameValueCollection headers = null;
                // HttpContext.Current is null outside an ASP.NET request, for example on the
                // client side; all header fields then stay empty strings.
                HttpContext context = HttpContext.Current;
                if (context != null)
                {
                    headers = context.Request.Headers;
                }

                string host = string.Empty;
                string contentType = string.Empty;
                string contentLength = string.Empty;
                string method = string.Empty;
                string expect = string.Empty;
                if (headers != null)
                {
                    host        = headers.Get("HOST");
                    expect      = headers.Get("Expect");
                }
                if (context != null)
                {
                    contentType  = context.Request.ContentType;
                    contentLength= context.Request.ContentLength.ToString();
                    method       = context.Request.HttpMethod;
                }
                //Check Before Deserialize and then copy the Stream
                switch (message.Stage)
                {
                    case SoapMessageStage.BeforeDeserialize:
                        // The copy happens before the logging check because the deserializer reads
                        // from TempStream, so it must be filled even when logging has been
                        // switched off.
                        CopyTextStream(SoapStream, TempStream);
                        streamWrite = true;

                        // Logging is checked again here, so a configuration change takes effect
                        // from this stage on.
                        if (GetLogStatus().CompareTo("true") != 0 || null == SoapLoggerInterface.OsaSimulatorWS)
                        {
                            break;
                        }

                        var sb2 = new StringBuilder();

                        var name = GetMethodName(message.Action);
                        sb2.Append(GetStartString(name));
                        // On the server, BeforeDeserialize carries the incoming request; on a
                        // client it carries the incoming response.
                        var direction = (message is SoapServerMessage) ? "(Request)" : "(Response)";
                        sb2.Append(direction);
                        sb2.Append(GetMiddleString());

                        // Completes the banner. For a server-side Subscribe it reads "@ [<date>
                        // 14:03:07:042] Subscribe (Request)\t\t\t\t[MFP <<<< <ip>]". An unknown
                        // name leaves two spaces before the address.
                        sb2.AppendLine(GetDirectionString(name, direction) + " " + HostPCIp() + "]");
                        sb2.AppendLine("---");
                        SoapLoggerInterface.OsaSimulatorWS.LogData("WsLog", sb2.ToString());
                        
                        // CopyTextStream left the position at the end, so the buffer is rewound
                        // before the whole of it is read back; the length is cast to int for Read.
                        TempStream.Position = 0;
                        var tempByte = new byte[TempStream.Length];
                        TempStream.Read(tempByte, 0, (int)TempStream.Length);

                        var s = new StringBuilder();
                        // ASCII decoding turns every byte above 127 into '?', so non-ASCII text
                        // appears altered in the log only, not in the message.
                        s.AppendLine(Encoding.ASCII.GetString(tempByte));
                        s.AppendLine("---");

                        var header = new StringBuilder();
                        var actionHeader = message.Action;
                        header.AppendLine("Action:"         + actionHeader);
                        header.AppendLine("Host:"           + host);
                        header.AppendLine("Expect:"         + expect);
                        header.AppendLine("Content-Type:"   + contentType);
                        header.AppendLine("Method:"         + method);
                        header.AppendLine("Content-Length:" + contentLength);

                        // The header block is logged before the body, so the remote log reads
                        // banner, headers, then message text.
                        SoapLoggerInterface.OsaSimulatorWS.LogData("WsLog", header.ToString());
                        SoapLoggerInterface.OsaSimulatorWS.LogData("WsLog", s.ToString());

                        break;
                    //Check After Serialize and then copy the Stream
                    case SoapMessageStage.AfterSerialize:
                        // On the server, AfterSerialize carries the outgoing response, which is
                        // why the direction labels are swapped relative to BeforeDeserialize.
                        if (GetLogStatus().CompareTo("true") != 0 || null == SoapLoggerInterface.OsaSimulatorWS)
                        {					
                            break;
                        }
                        var sb3 = new StringBuilder(); 
						
                        var name1 = GetMethodName(message.Action);
                        sb3.Append(GetStartString(name1));
                        var direction1 = (message is SoapServerMessage) ? "(Response)" : "(Request)";
                        sb3.Append(direction1);
                        sb3.Append(GetMiddleString());

                        sb3.AppendLine(GetDirectionString(name1, direction1) + " " + HostPCIp() + "]");
                        sb3.AppendLine("---");

                        SoapLoggerInterface.OsaSimulatorWS.LogData("WsLog", sb3.ToString());

                        // The extra 2 matches the newline that CopyTextStream's WriteLine adds
                        // when the buffer is copied to the real stream. For example, a 500-byte
                        // buffer is logged as "Content-Length: 502".
                        var responseContentsLength = TempStream.Length + 2;
                        var responseContentsLengthString = "Content-Length: " + responseContentsLength.ToString();
                        SoapLoggerInterface.OsaSimulatorWS.LogHeaders("WsLog", responseContentsLengthString);

                        // The serializer leaves the position at the end, so the buffer is rewound
                        // before it is read for the log.
                        TempStream.Position = 0;
                        var responseByte = new byte[TempStream.Length];
                        TempStream.Read(responseByte, 0, (int)TempStream.Length);

                        var s2 = new StringBuilder();
                        s2.AppendLine(Encoding.ASCII.GetString(responseByte));
                        s2.AppendLine("---");

                        SoapLoggerInterface.OsaSimulatorWS.LogData("WsLog", s2.ToString());

                        break;
                }

            }
            catch (ArgumentOutOfRangeException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (ArgumentNullException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.ArgumentException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.Security.SecurityException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.IO.DirectoryNotFoundException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.IO.PathTooLongException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (ObjectDisposedException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (NotSupportedException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (FormatException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (IOException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
            finally
            {
                // finally also runs after a swallowed exception, so the message still flows
                // whether or not logging failed.
                if (streamWrite)
                {
                    // Rewinds so the deserializer starts reading the buffered request at its first
                    // byte.
                    TempStream.Position = 0;
                }
                if (SoapMessageStage.AfterSerialize == message.Stage)
                {
                    // Without this copy, the serialized output would stay in the memory buffer and
                    // never reach the real stream.
                    TempStream.Position = 0;
                    CopyTextStream(TempStream, SoapStream);
                }
            }
        }
        
        /// <summary>
        /// This method produces the first line of the log.
        /// </summary>
        /// <param name="name">The name of the called method.</param>
        /// <returns>Produced string.</returns>
        private static string GetStartString(string name)
        {
            // Local time, formatted as day/abbreviated month/year plus
            // hours:minutes:seconds:milliseconds, for example "<date> 14:03:07:042"; the month
            // name uses the invariant culture.
            var dt = DateTime.Now;
            var s = dt.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture);
            s += " " + dt.ToString("HH:mm:ss:fff");
            var st = "@ [" + s + "] " + name + " ";
            return st;
        }

        /// <summary>
        /// This method produces the middle part of the log.
        /// </summary>
        /// <returns>Produced string.</returns>
        private static string GetMiddleString()
        {
            // Tab padding followed by an opening bracket that ProcessMessage closes with "]" after
            // the arrow and the address.
            var st = "\t\t\t\t[MFP ";
            return st;
        }

        /// <summary>
        /// This method judges the direction of communication.
        /// </summary>
        /// <param name="name">The name of the called method.</param>
        /// <param name="direction">A direction of communication.</param>
        /// <returns>Judgement result.</returns>
        private static string GetDirectionString(string name, string direction)
        {
            // The lookup sets are rebuilt on every call. Contains is an exact, case-sensitive
            // match. For example, "Event" with "(Request)" gives ">>>>", and "CreateJob" with
            // "(Response)" gives "-->>".
            var str = string.Empty;
            var sinToApp = new StringCollection();
            sinToApp.AddRange(simToApp);
            var appToSin = new StringCollection();
            appToSin.AddRange(appToSim);
            if (sinToApp.Contains(name) && ("(Request)" == direction))
            {
                str = ">>>>";
            }
            else if (sinToApp.Contains(name)  &&  ("(Response)" == direction))
            {
                str = "<<--";
            }
            else if (appToSin.Contains(name)  && ("(Request)" == direction))
            {
                str = "<<<<";
            }
            else if (appToSin.Contains(name)  && ("(Response)" == direction))
            {
                str = "-->>";
            }           
            return str;
        }

        /// <summary>
        /// This method gets a method name.
        /// </summary>
        /// <param name="name">The method name of which the soap message action was.</param>
        /// <returns>Method name.</returns>
        private static string GetMethodName(string name)
        {
            // Removes this namespace prefix from the SOAP action so the bare method name matches
            // the lists; an action without the prefix passes through unchanged.
            name = name.Replace("urn:schemas-sc-jp:mfp:osa-1-1/", "");
            return name;
        }
        
        /// <summary>
        /// This method gets a host PC IP address.
        /// </summary>
        /// <returns>Host PC IP address.</returns>
        private static string HostPCIp()
        {
            // Uses the local machine's name, so the logged address is this host's own address and
            // not the remote peer's.
            var networkAddress = Dns.GetHostName();
            var ip = GetIPAddressFromServerVariables(networkAddress);
            return ip;
        }

        /// <summary>
        /// This method gets a IP address from a server variable.
        /// </summary>
        /// <param name="networkAddress">The server variable.or host designator</param>
        /// <returns>IP address.</returns>
        private static string GetIPAddressFromServerVariables(string networkAddress)
        {
            IPAddress ipaddr;
            // Shortcut for an input that is already an IPv4 literal and not loopback. A host name
            // never parses as an address, so it falls through to DNS. The family check compares
            // enum names, and both enums use "InterNetwork".
            if (IPAddress.TryParse(networkAddress, out ipaddr))
            {
                var family = ipaddr.AddressFamily;
                if (family.ToString() == ProtocolFamily.InterNetwork.ToString() &&
                    !IPAddress.IsLoopback(ipaddr))
                {
                    return networkAddress;
                }
            }

            try
            {
                // Resolves the name and returns the first IPv4 address. If there is none, the
                // first address of any family is kept for the code below.
                var ihostentry = Dns.GetHostEntry(networkAddress);
                var iadressList = Dns.GetHostAddresses(ihostentry.HostName);
                networkAddress = iadressList[0].ToString();
                foreach (IPAddress ip in iadressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        networkAddress = ip.ToString();
                        return networkAddress;
                    }
                }
            }
            catch (SocketException e)
            {
                // When DNS fails, the host name is returned unchanged and appears in the banner in
                // place of an address.
                Trace.WriteLine(e.Message);
                return networkAddress;
            }

            var address = IPAddress.Parse(networkAddress); ;

            // An IPv6 result is bracketed, so "fe80::1" becomes "[fe80::1]", which keeps it
            // distinct inside the banner.
            if (address.AddressFamily.ToString() == ProtocolFamily.InterNetworkV6.ToString())
            {
                networkAddress = "[" + networkAddress + "]";
            }

            return networkAddress;
        }

    }
}
