/*
 * Runs a relay that binds the first free port from 22224 to 22232 and, on a background thread,
 * hands each accepted socket to an HTTPConversation, serving one connection at a time. The
 * constructor binds the listener and starts that thread, so the static proxyPort is fixed before
 * the static URL helpers embed it. MapUrl rewrites an absolute http or https address to point at
 * localhost on that port and appends a SimOriginalHost parameter, which UnMapUrl later reads to
 * restore the real host. Initialize seeds a socketless conversation with the host and application
 * base path. That static conversation is shared by the accept thread, Host, Flush and
 * UpdateUrlFromState.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Web;
using System.Threading;
using System.Diagnostics;
using OsaSimulator.Core;
using System.Reflection;
// Logging
using log4net;
using log4net.Config;
using System.Windows.Forms;
using System.IO.Compression;
using Microsoft.Win32;
using System.Globalization;
using System.Security.Principal;
using System.Resources;

namespace OsaSimulator.UI
{
    public class HTTPProxy : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        const string LoopBackPath = "http://127.0.0.1";
        const string AppMenuFile = "osa_menu.xml";

        Thread _thread;
        TcpListener _listener;
        /// <summary>
        /// Replaced on every accepted connection, with each new conversation built from the
        /// previous one; it is also replaced by Initialize and cleared by Flush, so readers may see
        /// any of these.
        /// </summary>
        public static HTTPConversation _conversation;        
        /// <summary>
        /// Holds the port the constructor finally bound; it is static so MapUrl, UnMapUrl and
        /// PathOfProxy can embed it without an instance.
        /// </summary>
        public static int proxyPort;

        public static HTTPConversation Conversation
        {
            get { return _conversation; }
        }

        /// <summary>
        /// Flush clears these fields; App returns _path, and Host falls back to _host only while no
        /// conversation exists.
        /// </summary>
        string _protocol = "", _oldHost = "", _host = "", _session = "", _path = "", _file = "";
        string _appBaseURL = ""; //the application's root/base url

        /// <summary>
        /// Either leaves a bound listener with a running accept thread, or shows an error box and
        /// ends the whole process with Environment.Exit.
        /// </summary>
        public HTTPProxy()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPProxy::HTTPProxy() Begin ");
                log.Info(_protocol);
                log.Info(_file);
                log.Info(_oldHost);
                log.Info(_session);
            }

            // Ports are tried in order from 22224; any bind failure (port taken, port out of range
            // or a listener state error) bumps proxyPort and retries, so the loop leaves at most
            // nine tries later.
            proxyPort = 22224;
            //try to get one of the desired ports for the proxy
            bool success = false;
            while (!success && proxyPort < 22233)
            {
                try
                {
                    _listener = new TcpListener(proxyPort);
                    _listener.Start();
                }
                catch (SocketException se)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(se.Message, se);
                    }
                    Console.WriteLine(se.Message);
                    proxyPort++;//try with the next one
                    continue;
                }
                catch (ArgumentOutOfRangeException ae)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ae.Message, ae);
                    }
                    Console.WriteLine(ae.Message);
                    proxyPort++;
                    continue;
                }
                catch (InvalidOperationException ie)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ie.Message, ie);
                    }
                    Console.WriteLine(ie.Message);
                    proxyPort++;
                    continue;
                }
                // On success proxyPort is left holding the port that was actually bound.
                success = true;
                break;
            }
            

            // The loop only ends without binding once proxyPort reaches 22233, so this test
            // separates exhausted ports from success.
            if (proxyPort >= 22233)
            {
                MessageBox.Show(Device.ControlPanel, Generic.ErrorMessagePortsBusy, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (log.IsInfoEnabled)
                {
                    log.Info("All ports in use.");
                    log.Info("HTTPProxy::HTTPProxy() END ");
                }
                Environment.Exit(0);
                return;
            }

            bool bThreadCreationError = false;
            try
            {
                // run loops forever, so this thread runs until Dispose aborts it.
                _thread = new Thread(new ThreadStart(run));
                _thread.Start();
            }
            catch (ArgumentNullException argNullEx)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(argNullEx.Message, argNullEx);
                }
                bThreadCreationError = true;
            }
            catch (ThreadStateException threadStateEx)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(threadStateEx.Message, threadStateEx);
                }
                bThreadCreationError = true;
            }
            catch (InvalidOperationException invalidOperationEx)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(invalidOperationEx.Message, invalidOperationEx);
                }
                bThreadCreationError = true;
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(outOfMemoryEx.Message, outOfMemoryEx);
                }
                bThreadCreationError = true;
            }

            if (bThreadCreationError)
            {
                MessageBox.Show(Device.ControlPanel, Generic.ERROR_CREATING_THREAD, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (log.IsInfoEnabled)
			    {
				    log.Info("Thread creation failed.");
				    log.Info("HTTPProxy::HTTPProxy() END ");
			    }
                Environment.Exit(0);
                return;
            }
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPProxy::HTTPProxy() END ");
            }
        }

        public static String PathOfProxy()
        {
            return LoopBackPath + ":" + Convert.ToString(proxyPort, CultureInfo.InvariantCulture) + "/";
        }

        /// <summary>
        /// Dropping the shared conversation makes Host fall back to the emptied _host and gives the
        /// next accepted connection no predecessor conversation.
        /// </summary>
        public void Flush()
        {
            _oldHost = _host = _session = _path = _file = "";
            _conversation = null;
        }

        public static void Initialize(string address)
        {
            // The Uri constructor throws on a null or relative address, before the shared
            // conversation is replaced.
            Uri uri = new Uri(address);
            _conversation = new HTTPConversation(null, null);

            _conversation._host = uri.Host;
            // This is the base path for the application, ie includes everything up to its index/start.cgi, etc
            // If it has more than one segment we need to remove the trailing segment name (index.asp, start.cgi,...) 
            string appBaseURL = uri.AbsolutePath;
            // Remove the last segment   
            int idx = appBaseURL.LastIndexOf("/");
            if (idx >= 0)
            {
                appBaseURL = appBaseURL.Substring(0, idx + 1);
            }
            _conversation._appBaseURL = appBaseURL;
        }

        //the name of the application
        public string App
        {
            get { return _path; }
        }

        //the host name of the connected login device:localhost or IP
        public String Host
        {
            get
            {
                // The conversation's host wins whenever one exists, including the socketless one
                // made by Initialize.
                if (_conversation != null)
                {
                    return _conversation._host;
                }
                else
                {
                    return _host;
                }
            }
        }
 #region URL mapping
        //Map the real url to the corresponding url in the proxy
        public static String MapUrl(String url)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPProxy::MapUrl() BEGIN ");
            }

            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url", Resource.ResourceManager["INVARGS"]);
            }

            // mapped starts as the input, so if extraction throws below, the catch blocks leave
            // the URL unchanged.
            String mapped = url;
            String tmpUrl = url.ToLower(CultureInfo.InvariantCulture);
            try
            {
                int startPos = 0;
                if (tmpUrl.IndexOf("http://") == 0)
                {
                    startPos = 7;
                }
                else if (tmpUrl.IndexOf("https://") == 0)
                {
                    startPos = 8;
                }
                else
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info("HTTPProxy::MapUrl() END ");
                    }
                    return url;
                }
                // The host ends at the first slash after the scheme, otherwise at the first ?,
                // otherwise at the end of the string.
                int endPos = url.IndexOf("/", startPos);
                if (endPos == -1)
                {
                    endPos = url.IndexOf("?");
                }
                if (endPos == -1)
                {
                    endPos = url.Length;
                }
                String host = url.Substring(startPos, endPos - startPos);
                String relPath = url.Substring(endPos);
                mapped = "http://" + "localhost:" + Convert.ToString(proxyPort, CultureInfo.InvariantCulture) + relPath;
                // The marker joins an existing query with & or starts one with ?, which UnMapUrl
                // relies on when it strips one character before it.
                if (relPath.IndexOf("?") > -1)
                {
                    mapped += "&";
                }
                else
                {
                    mapped += "?";
                }
                mapped += "SimOriginalHost=" + host; // save the original host so we can map it back.
            }
            catch (ArgumentNullException ae1)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ae1.Message, ae1);
                }
            }
            catch (ArgumentOutOfRangeException aoe1)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(aoe1.Message, aoe1);
                }
            }

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPProxy::MapUrl() END ");
            }
            return mapped;
        }

        public static String UnMapUrl(String url, String protocol)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPProxy::UnMapUrl() Begin ");
            }

            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url", Resource.ResourceManager["INVARGS"]);
            }
            if (String.IsNullOrEmpty(protocol))
            {
                throw new ArgumentNullException("protocol", Resource.ResourceManager["INVARGS"]);
            }

            // Only URLs carrying the marker are rewritten; any other URL is returned as given.
            int pos = url.IndexOf("SimOriginalHost");
            if (pos != -1)
            {
                // The host runs from just after SimOriginalHost= up to the next & or, if none
                // follows, to the end.
                int end = url.IndexOf("&", pos);
                string originalHost = string.Empty;
                if (-1 != end)
                {
                    originalHost = url.Substring(pos + "SimOriginalHost=".Length, end - (pos + "SimOriginalHost=".Length));
                }
                else
                {
                    originalHost = url.Substring(pos + "SimOriginalHost=".Length);
                }
                // Cuts the URL one character before the marker, removing the ? or & that MapUrl
                // added along with everything after it.
                url = url.Substring(0, pos - 1);
                String mappedHost = "localhost:" + Convert.ToString(proxyPort, CultureInfo.InvariantCulture);
                if (url.IndexOf(mappedHost) > -1)
                {
                    url = url.Replace(mappedHost, originalHost);
                }
                else
                {
                    // When the proxy host is not present, protocol is prepended exactly as given,
                    // with no separator added between it and the host.
                    url = protocol + originalHost + url;
                }
            }

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPProxy::UnMapUrl() END ");
            }
            return url;
        }
 #endregion
        //Create a new thread and listen to handle incoming requests
        void run()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPProxy::run() Begin ");
            }
            // Each conversation's Run finishes before the next AcceptSocket, so connections are
            // served strictly one after another.
            while (true)
            {
                Socket socket = null;
                try
                {
                    socket = _listener.AcceptSocket();                    
                    if (socket.Connected)
                    {
                        string error = string.Empty;
                        try
                        {
                            // A failure here is shown to the user as a warning, but the request is
                            // still served.
                            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, Device.Config.UITimeoutSeconds);
                        }
                        catch (ArgumentNullException argNullEx)
                        {
                            error = argNullEx.Message;
                            if (log.IsErrorEnabled)
                            {
                                log.Error(argNullEx.Message, argNullEx);
                            }
                        }
                        catch (SocketException sockEx)
                        {
                            error = sockEx.Message;
                            if (log.IsErrorEnabled)
                            {
                                log.Error(sockEx.Message, sockEx);
                            }
                        }
                        catch (ObjectDisposedException objDisEx)
                        {
                            error = objDisEx.Message;
                            if (log.IsErrorEnabled)
                            {
                                log.Error(objDisEx.Message, objDisEx);
                            }
                        }

                        if (!string.IsNullOrEmpty(error))
                        {
                            MessageBox.Show(Device.ControlPanel, error, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        HTTPConversation conversation = new HTTPConversation(socket, _conversation);
                        _conversation = conversation;
                        conversation.Run();
                        //retain the appBaseURL across conversations
                        HTTPConversation current = _conversation;
                        if (current != null && !String.IsNullOrEmpty(current._appBaseURL))
                        {
                            _appBaseURL = current._appBaseURL;
                        }
                    }
                }
                catch (ThreadAbortException tae)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(tae.Message, tae);
                    }
                    Trace.Write(tae.Message);
                }
                catch (SocketException se)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(se.Message, se);
                    }
                    Trace.Write(se.Message);
                }
                catch (InvalidOperationException ioe)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ioe.Message, ioe);
                    }
                    Trace.Write(ioe.Message);
                }
                catch (ArgumentException ae)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ae.Message, ae);
                    }
                    Trace.Write(ae.Message);
                }
                finally
                {
                    // The finally block shuts down and closes every accepted socket, whether the
                    // conversation succeeded or threw.
                    if (socket != null)
                    {
                        try
                        {
                            socket.Shutdown(SocketShutdown.Both);
                        }
                        catch (SocketException shutEx)
                        {
                            if (log.IsErrorEnabled)
                            {
                                log.Error(shutEx.Message, shutEx);
                            }
                        }
                        catch (ObjectDisposedException disposedEx)
                        {
                            if (log.IsErrorEnabled)
                            {
                                log.Error(disposedEx.Message, disposedEx);
                            }
                        }
                        socket.Close();
                    }
                }
            }
        }

        public string UpdateUrlFromState(string url)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPProxy::UpdateUrlFromState() BEGIN ");
            }

            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url", Resource.ResourceManager["INVARGS"]);
            }

            string sPort = Convert.ToString(proxyPort, CultureInfo.InvariantCulture);
            // A leading $ marks a special URL: if no slash or absolute address follows, the rest
            // is resolved against _appBaseURL, so $page.asp with /apps/demo/ becomes
            // /apps/demo/page.asp and continues below.
            if ('$' == url[0])
            {
                if ('/' != url[1] && -1 == url.Substring(1).IndexOf("http://") && -1 == url.Substring(1).IndexOf("https://"))
                {
                    url = _appBaseURL + url.Substring(1);
                }
                else
                {
                    url = url.Substring(1);
                    if (!url.StartsWith("http"))
                    {
                        url = "http://" + Host + url;
                    }
                    url = MapUrl(url);
                    HTTPConversation.ResetSession = true;
                    return (url);
                }
            }

            string host, app, session, library, page, query;
            // The URL is split into its parts; library and page are then joined with exactly one
            // slash, added only when neither side supplies it.
            HTTPUtils.ParseUrl(url, out host, out app, out session, out library, out page, out query);
            string reqPath = library;
            if (!page.StartsWith("/") && !reqPath.EndsWith("/"))
            {
                reqPath += "/";
            }

            // With a conversation, its session replaces the parsed one, its path is prefixed when
            // this instance's _path is non-empty, and the rebuilt URL goes through MapUrl so it
            // routes via the proxy.
            if (_conversation != null)
            {
                if (_path.Length > 0)
                {
                    reqPath = _conversation._path + library;
                }
                if (log.IsInfoEnabled)
                {
                    log.Info("HTTPProxy::UpdateUrlFromState() END ");
                }
                if (String.IsNullOrEmpty(host))
                    host = Host;
                return MapUrl("http://" + host + app + _conversation._session + reqPath + page + (query.Length > 0 ? "?" : "") + query);
            }
            else
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("HTTPProxy::UpdateUrlFromState() END ");
                }
                // Without a conversation the URL is built straight against the device address and
                // proxy port with the parsed session, and it skips MapUrl, so no SimOriginalHost
                // is added.
                return "http://" + Device.IPAddress + ":" + sPort + app + session + reqPath + page + (query.Length > 0 ? "?" : "") + query;
            }
        }

        public static string GetProtocol(string url)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPProxy::GetProtocol() BEGIN ");
            }
            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url", Resource.ResourceManager["INVARGS"]);
            }

            // The test runs on a lower-cased copy; the result is the bare scheme name without ://,
            // or empty for any other input.
            String tmpURL = url.ToLower(CultureInfo.InvariantCulture);
            string protocol = string.Empty;
            if (tmpURL.IndexOf("http://") == 0)
            {
                protocol = "http";
            }

            // Both prefixes cannot match the same string, so at most one branch sets the result.
            if (tmpURL.IndexOf("https://") == 0)
            {
                protocol = "https";
            }

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPProxy::GetProtocol() END ");
            }
            return protocol;
        }

        protected virtual void Dispose(bool disposing)
        {
            // releasing managed resources
            if (disposing)
            {
                // Stopping the listener first makes a blocked AcceptSocket throw, and the thread
                // is aborted afterwards; both fields are set only by a completed constructor.
                _listener.Stop();
                _thread.Abort();                
            }
        }  

        public void Dispose()
        {
        	// Managed cleanup runs through the virtual overload, so subclasses can extend it.
        	Dispose(true);
            GC.SuppressFinalize(this);        
        }
    }
}
