namespace OsaSimulator.UI
{
    #region USING DIRECTIVES

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Windows.Forms;
    using MessageBox = global::OsaSimulator.MessageBox;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.XPath;
    using System.Xml.Xsl;
    using System.Threading;

    using log4net;
    using OsaSimulator.Core;
    using OsaSimulator.Debug;
    using OsaSimulator.Utility;

    #endregion

    /// <summary>
    /// Summary description for HTTPConversation.
    /// </summary>
    public class HTTPConversation
    {
        #region METHODS

        /// <summary>
        /// Returns the raw body kept for view-source. It is filled from originalResponse only while
        /// developer support is enabled, and getResponse sets it to null when the XML menu page is
        /// requested, so callers must handle a null result.
        /// </summary>
        public static byte[] GetSourceCode()
        {
            return sourceXHTML;
        }

        #endregion
        #region VARIABLES

        /// <summary>
        /// Loopback address that UpdateFullUrls accepts as the application host and writes, before
        /// the proxy port, into rewritten links.
        /// </summary>
        private const string loopBackIP = "127.0.0.1";

        /// <summary>
        /// Path marker: getResponse answers any URL containing it with the 404 warning.
        /// UpdateFullUrls points links to other hosts at it, so following such a link ends in that
        /// warning and the menu screen.
        /// </summary>
        private const string blockedURL = "/%5C404%5C/";

        /// <summary>
        /// Scheme prefix that UpdateFullUrls searches for in page text and that UseNetfrontBrowser
        /// prepends when building absolute URLs.
        /// </summary>
        public const string PrefixHttp = "http://";

        private const string MessageTitle_Validation = "Contoso Osa Simulator - Validation";

        private const string Message_CharsetMismatch = "Charset mismatch\n\nYour application retuned the charset different from the Accept-Charset HTTP header in the request.\nPlease set the same charset as the request.";

        /// <summary>
        /// URL of the last page shown, stripped of Protocol, UISessionId and DeviceId. getResponse
        /// copies it into the PreviousUrl attribute of the id_prev input before overwriting it with
        /// the current page, and converse checks whether it starts with /osa_menu.xml.
        /// </summary>
        internal static string LastUrl = "";

        /// <summary>
        /// Protocol of the most recent request, shared by every conversation because it is static.
        /// getResponse, GetPrintResponse and UseNetfrontBrowser read it to choose TLS, port 443 or
        /// 80, and the scheme of rebuilt URLs.
        /// </summary>
        private static bool isHTTPS;

        /// <summary>
        /// Starts signaled, so a wait issued before any conversation runs returns at once. converse
        /// resets it on entry and sets it in its finally block.
        /// </summary>
        private static ManualResetEvent conversationComplete = new ManualResetEvent(true);

        private static readonly ILog log = LogManager.GetLogger
          (MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Accepted client socket: the request is read from it and the final response is written
        /// back to it in converse.
        /// </summary>
        private Socket _sockRequest;

        /// <summary>
        /// Host used before the last host change; updateStateFromUrl saves the previous _host here
        /// when a URL names a different host.
        /// </summary>
        public string _oldHost = "";
        /// <summary>
        /// Target application host, optionally in host:port form. When a colon is present the part
        /// after it is parsed as the port; otherwise 443 or 80 is chosen from isHTTPS.
        /// </summary>
        public string _host = "";
        /// <summary>
        /// These four fields, with _file and _query, are the parts of the current page URL as
        /// returned by HTTPUtils.ParseUrl in updateStateFromUrl. getResponse concatenates them in
        /// this order to rebuild the upstream URL and leaves _session out while ResetSession is
        /// set.
        /// </summary>
        public string _app = "";
        public string _session = "";
        public string _path = "";
        public string _file = "";
        public string _query = "";
        /// <summary>
        /// Directory part of the current page URL, ending in a slash, e.g. /app/dir/ for
        /// /app/dir/page.xml. It is set for XML pages in getResponse and by UseNetfrontBrowser.
        /// </summary>
        public string _appBaseURL = "";

        /// <summary>
        /// While true, UpdateRequestHeader adds the X-BC-Alternative header for the listed devices
        /// and CheckForNetFrontBrowser is allowed to switch browsers. A menu request sets it and an
        /// ordinary remote page clears it in converse.
        /// </summary>
        public static bool AllowBrowserSwitch = false;

        /// <summary>
        /// Checked in getResponse after the reply is read: when set, the connection is closed and
        /// null is returned, and converse then exits without writing to the client socket. converse
        /// clears it before handling each request.
        /// </summary>
        public static bool AbandonedUrl = false;

        /// <summary>
        /// Local proxy port as invariant-culture text, captured when the conversation is
        /// constructed and written into links rewritten by UpdateFullUrls.
        /// </summary>
        public string proxyport = Convert.ToString(
          HTTPProxy.proxyPort,
          CultureInfo.InvariantCulture);

        /// <summary>
        /// Gates tracing of the upstream response in getResponse; converse sets it before the
        /// request is parsed and the local-file branch clears it.
        /// </summary>
        private bool isOutputable = false;

        /// <summary>
        /// Full raw request text received from the client socket, including any POST body read in a
        /// second receive.
        /// </summary>
        public string _orig = "";
        /// <summary>
        /// Mode flags are found in converse by substring search of the lowercased request, e.g. a
        /// request containing apptype=extended sets _isExtended and one containing screen=full sets
        /// _isFullScreen. Because they are static, the last request's values are what
        /// initializeDisplaySize, UpdateRequestHeader and UseNetfrontBrowser see.
        /// </summary>
        public static bool _proxyEnabled = false;
        private static bool _isFitToScreen = false;
        private static bool _isFullScreen = false;
        private static bool _isCompatible = false;
        private static bool _isStandard = false;
        public static bool _isExtended = false;
        /// <summary>
        /// While true, getResponse rebuilds the upstream URL without _session; updateStateFromUrl
        /// clears it when a URL carries a session part.
        /// </summary>
        private static bool resetSession;
        /// <summary>
        /// Set when the response was read from a local file, so converse skips the browser-switch
        /// handling for it; converse clears it before each request.
        /// </summary>
        private static bool localFile = false;
        /// <summary>
        /// Set by getResponse when an upstream 200 reply has a text/html Content-Type; converse
        /// clears it per request, and CheckForNetFrontBrowser and the popup check in converse read
        /// it.
        /// </summary>
        private static bool htmlResponse = false;
        private static byte[] sourceXHTML;
        /// <summary>
        /// Name of the current page file: _file for remote pages, emptied when the XML menu is
        /// requested.
        /// </summary>
        private static string docName = null;
        /// <summary>
        /// Identifier of the page shown, e.g. OsaMenuScreen for the menu or _app + _file for a
        /// remote page; GetHtmlMainScreen sets file names for local screens.
        /// </summary>
        private static string currPageInSim = null;
        /// <summary>
        /// Raw upstream body of the last reply, kept only while developer support is on and copied
        /// into sourceXHTML when that page is displayed.
        /// </summary>
        private static byte[] originalResponse = null;

        /// <summary>
        /// Exposes resetSession to other classes; updateStateFromUrl also clears it through this
        /// setter when a URL supplies a session.
        /// </summary>
        public static bool ResetSession
        {
            get
            {
                return HTTPConversation.resetSession;
            }

            set
            {
                HTTPConversation.resetSession = value;
            }
        }

        public static string DocumentName
        {
            get
            {
                return docName;
            }

            set
            {
                docName = value;
            }
        }

        public static string CurrPageInSim
        {
            get
            {
                return currPageInSim;
            }

            set
            {
                HTTPConversation.currPageInSim = value;
            }
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        public HTTPConversation (Socket sock, HTTPConversation con)
        {
            _sockRequest = sock;
            // Host, application, session and path are carried over from the previous conversation,
            // so a relative request such as /page2.xml resolves against the same application. File
            // and query are not copied; they come from the new URL.
            if (con != null)
            {
                _host = con._host;
                _app = con._app;
                _session = con._session;
                _path = con._path;
            }
        }

        /// <summary>
        /// Thread starting point
        /// </summary>
        public void Run ()
        {
            converse();
        }

        /// <summary>
        /// Converse with HTTP client and returns the response from the server.
        /// </summary>
        private void converse ()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::converse() Begin");
            }

            // Marks a conversation in progress for WaitForConversationToComplete; the finally
            // block sets the event again even when an exception escapes.
            conversationComplete.Reset();

            // b turns true once the response is ready to send. A SocketException raised after that
            // point, for example while sending, is swallowed by the catch below.
            bool b = false;

            try
            {
                byte[] buffer = new byte[4096];
                HTTPResponse response;

                // Blocks of 4096 bytes are read until a read returns fewer bytes, which is taken
                // as the end of the request. A request whose size is an exact multiple of 4096
                // needs one more read, which waits for further data or a closed socket. A read
                // error stops the loop, and whatever was received so far is parsed.
                int bytes = 4096;
                StringBuilder requestString = new StringBuilder();

                while (bytes == 4096)
                {
                    try
                    {
                        bytes = _sockRequest.Receive(buffer);
                        requestString.Append(Encoding.UTF8.GetString(buffer, 0, bytes));
                    }
                    catch (ArgumentNullException ane)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error(ane.Message, ane);
                        }

                        break;
                    }
                    catch (SocketException se)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error(se.Message, se);
                        }

                        break;
                    }
                    catch (ObjectDisposedException ode)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error(ode.Message, ode);
                        }

                        break;
                    }
                }

                _orig = requestString.ToString();
                // Flags are matched anywhere in the lowercased request, headers included. So a
                // Referer carrying proxy=yes also sets _proxyEnabled, and a request with several
                // screen= values sets several screen flags.
                string lowerCaseOrig = _orig.ToLowerInvariant();
                _isExtended = lowerCaseOrig.Contains("apptype=extended");
                _isStandard = lowerCaseOrig.Contains("apptype=standard");
                _proxyEnabled = lowerCaseOrig.Contains("proxy=yes");
                _isFitToScreen = lowerCaseOrig.Contains("screen=fit");
                _isFullScreen = lowerCaseOrig.Contains("screen=full");
                _isCompatible = lowerCaseOrig.Contains("screen=compatible");
                this.isOutputable = true;

                // isHTTPS still holds the protocol of the previous request here; getResponse
                // updates it later from the URL.
                HTTPRequest request = new HTTPRequest(_orig, isHTTPS);

                if (request.Method == "POST")
                {
                    // For a POST whose header terminator is the last thing received, or is
                    // followed by just two characters, the body is taken to arrive in a later
                    // segment. Exactly one more read is made and the request is parsed again with
                    // what it returns.
                    if (_orig.IndexOf("\r\n\r\n") == _orig.Length - 4 || _orig.IndexOf("\r\n\r\n") == _orig.Length - 6)
                    {
                        bytes = _sockRequest.Receive(buffer);
                        requestString.Append(Encoding.UTF8.GetString(buffer, 0, bytes));
                        _orig = requestString.ToString();
                        request = new HTTPRequest(_orig, isHTTPS);
                    }
                }

                // Per-request static flags are cleared before any branch, so values from the
                // previous conversation do not leak into this one.
                localFile = false;
                AbandonedUrl = false;
                htmlResponse = false;

                // Extended applications on an OSA40 model bypass the proxy: the request headers
                // are updated and the URL is handed to the alternate browser, and nothing is
                // written back to the client socket.
                if (Device.OSA40Model() && _isExtended)
                {
                    UpdateRequestHeader(request);
                    UseNetfrontBrowser(request.Url);
                    return;
                }
                else if (!Device.OSA40Model() && _isExtended)
                {
                    // On other models an extended request is refused with a warning, and the
                    // applications screen is shown instead of answering the request.
                    DialogResult modelMsgBoxResult = MessageBox.Show(
                                                              Device.ControlPanel,
                                                              InternalErrors.INVALID_MODELERROR_FOREOSA,
                                                              Generic.ApplicationTitle,
                                                              MessageBoxButtons.OK,
                                                              MessageBoxIcon.Warning,
                                                              MessageBoxDefaultButton.Button1,
                                                              (MessageBoxOptions)0);
                    if (modelMsgBoxResult == DialogResult.OK)
                    {
                        UIProxy.ShowOsaApplicationsScreen();
                        return;
                    }
                }

                // The response has three sources: the local HTML menu on PSP models, a local
                // screen for URLs beginning with // on PSP models, or the remote application
                // through getResponse.
                if (IsHtmlMenuScreen(request))
                {
                    response = GetHtmlMenuScreen();
                    Device.ControlPanel.ViewSourceCode = false;
                }
                else if (request.Url.StartsWith("//") && ControlPanel.IsPspModel())
                {
                    response = GetHtmlMainScreen(request.Url);
                }
                else
                {
                    response = getResponse(request);

                    // getResponse returns null only after finding AbandonedUrl set, and in that
                    // case the client receives no reply at all.
                    if ((null == response) && (true == AbandonedUrl))
                    {
                        return;
                    }

                    // if the response contains Meta tag for NetFront, use NetFront browser
                    bool status = CheckForNetFrontBrowser(response, request.Url);

                    // When HTTPErrorHandler.DisplayErrorMessage returns false for the status, an
                    // authenticating and enabled EA session outside a simulated job blanks the
                    // embedded browser and may expose the source. Otherwise the menu screen is
                    // scheduled with BeginInvoke so it runs on the control panel's UI thread
                    // rather than this conversation thread.
                    if (!HTTPErrorHandler.DisplayErrorMessage(response.Status))
                    {
                        if (Device.EaSession.Authenticating && Device.EaSession.Enabled && !Device.ControlPanel.simulateJob.Enabled)
                        {
                            Device.ControlPanel.Browser.Navigate("about:blank");
                            if (Device.ControlPanel.EnableDeveloperSupport)
                            {
                                sourceXHTML = originalResponse;
                                Device.ControlPanel.ViewSourceCode = true;
                            }
                        }
                        else
                        {
                            Device.ControlPanel.BeginInvoke(new MethodInvoker(Device.ControlPanel.ShowOsaMenuScreen));
                        }
                    }
                    //To reset to the OSA Menu Screen when page not found error(HTTP-404) is encountered
                    else if (response.IsErrorStatus() && LastUrl.IndexOf("osa_menu.xml") == 1 )
                    {
                        Device.ControlPanel.BeginInvoke(new MethodInvoker(Device.ControlPanel.ShowOsaMenuScreen));
                    }

                    // For 301 and 302 replies the Location header is rewritten by
                    // FixRedirectLocation, so the browser follows the redirect through the proxy.
                    if (response.Status.StartsWith("302") || response.Status.StartsWith("301"))
                    {
                        // if has "Location" header, modify it.
                        if (response.Headers.Contains("Location"))
                        {
                            response.Headers["Location"] = FixRedirectLocation(request.Url, (string)response.Headers["Location"]);

                        }
                    }
                    else if (!localFile && !AbandonedUrl)
                    {
                        AllowBrowserSwitch = false;
                        if (htmlResponse && status == false && ControlPanel.IsNetFrontSupported())
                        {
                            //Show error pop up if any ext applcn uses invalid content_type
                            //in the URL ending with .e .ejs whie running in IE
                            DisplayExtAppError(response.BodyString("ASCII"));

                            if (Device.ControlPanel.EnableDeveloperSupport)
                            {
                                sourceXHTML = originalResponse;
                                Device.ControlPanel.ViewSourceCode = true;
                            }
                        }
                    }
                }

                // From here on a SocketException is no longer rethrown by the catch below.
                b = true;

                // The whole response is serialized by HTTPResponse.ToByteArray and written with a
                // single Send.
                _sockRequest.Send(response.ToByteArray());

                // After a 403 reply the menu screen is scheduled in addition to sending the reply.
                if (response.Status.StartsWith("403"))
                {
                    Device.ControlPanel.BeginInvoke(new MethodInvoker(Device.ControlPanel.ShowOsaMenuScreen));
                }
            }
            catch (SocketException)
            {
                //When NF is cancelled, this exception will caught.
                //Therefore, we are checking if Switch to IE is enabled. If it is not enabled
                //ignore the error and proceed.
                if (!Device.ControlPanel.SwitchToNetFront || !ControlPanel.IsPspModel())
                {
                    b = true;
                }

                // b is also true when SwitchToNetFront is off or the model is not PSP. So the
                // exception is rethrown only when it happened before the response was ready while
                // SwitchToNetFront is set on a PSP model; every other socket error ends the
                // conversation quietly.
                if (!b)
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Setting the event here releases WaitForConversationToComplete whether converse
                // returned early, finished normally or threw.
                conversationComplete.Set();
            }

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::converse() END");
            }
        }

        /// <summary>
        /// Blocks for up to timeToWait milliseconds for the current conversation to finish and
        /// returns false on timeout. When no conversation is running it returns true at once,
        /// because the event starts signaled and is set at the end of each conversation.
        /// </summary>
        public static bool WaitForConversationToComplete(int timeToWait, bool exitContext)
        {
            return conversationComplete.WaitOne(timeToWait, exitContext);
        }

        /// <summary>
        /// Returns the servers response according to the client's request.
        /// </summary>
        /// <param name="request">Request received from the client</param>
        /// <returns>HTTPResponse</returns>
        public HTTPResponse getResponse (HTTPRequest request)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::getResponse() Begin");
            }

            if (null == request)
            {
                throw new ArgumentNullException("request");
            }

            // getResponse either answers from a local data file or forwards to the application
            // host and, for text/xml, transforms the reply. The static flags it sets (isHTTPS,
            // localFile, htmlResponse, LastUrl, sourceXHTML) are read by converse afterwards.
            string url = request.Url;

            // Find Protocol and saves type
            if (url.Contains("https"))
            {
                // The test is a substring search over the whole URL, so a query value containing
                // https also selects TLS. A URL containing neither keeps the previous setting.
                isHTTPS = true;
            }
            else if (url.Contains("http"))
            {
                isHTTPS = false;
            }
            //Don't save url for images, stylesheets and javascripts!!!!
            if (
                (url.IndexOf("/css_Half-VGA/") <= -1) &&
                (url.IndexOf("/css_Wide-VGA/") <= -1) &&
                (url.IndexOf("/js_Half-VGA/") <= -1) &&
                (url.IndexOf("/js_Wide-VGA/") <= -1) &&
                (url.IndexOf("/Simulator_img/") <= -1)
              )
            {
                // Requests for stylesheets, scripts and simulator images leave the page state
                // untouched, so later relative requests still resolve against the page and not
                // against the asset folder.
                updateStateFromUrl(url);
            }

            // Links that UpdateFullUrls rewrote to blockedURL land here, producing the 404 warning
            // and the menu screen.
            if (url.IndexOf(blockedURL) >= 0)
            {
                return ReportError(HTTPErrorCodes.HTTP404);
            }

            // hostPortIndex is reused below for the position of the first ), and everything up to
            // and including it is dropped, e.g. /(abc)/osa_menu.xml becomes /osa_menu.xml.
            int hostPortIndex = _host.IndexOf(":");
            String newURL = url;
            if (url.IndexOf("(") > -1)
            {
                hostPortIndex = url.IndexOf(")");
                if (hostPortIndex > -1)
                {
                    newURL = url.Substring(hostPortIndex + 1);
                }
            }
            // Shared simulator resources are reduced to their root-relative name, so the local
            // data file is found whatever prefix the page used, e.g. /app/x/js_Half-VGA/a.js
            // becomes /js_Half-VGA/a.js.
            if (newURL.IndexOf("/SoftKeyboard.xsl") > -1)
            {
                newURL = "/SoftKeyboard.xsl";
            }
            int position = 0;
            if ((position = newURL.IndexOf("/js_Half-VGA/")) > -1)
            {
                newURL = newURL.Substring(position);
            }

            // Wide screen models use the Wide-VGA stylesheet and asset folders; the else branch
            // uses the Half-VGA ones and has no js_Wide-VGA rule.
            if (ControlPanel.IsVgaScreen() || ControlPanel.IsWideVgaScreen() || ControlPanel.IsWSVGAScreen())
            {
                if (newURL.IndexOf("/osa_xhtml_Wide-VGA.xsl") > -1)
                {
                    newURL = "/osa_xhtml_Wide-VGA.xsl";
                }

                // A menu request starts a fresh UISession that keeps only the AccountId of the old
                // one, and it clears the page source, document name and view-source flag.
                if (newURL.IndexOf("/osa_menu.xml") > -1)
                {
                    newURL = "/osa_menu.xml";
                    // This LastUrl value is what converse later compares against when it decides
                    // to return to the menu after an error.
                    LastUrl = newURL;

                    // Menu requests allow the next page to switch browsers through
                    // UpdateRequestHeader and CheckForNetFrontBrowser.
                    AllowBrowserSwitch = true;

                    string AccountId = ((OsaSimulator.Core.UISession)Device.UiSession).AccountId;
                    Device.UiSession = new UISession();
                    ((OsaSimulator.Core.UISession)Device.UiSession).AccountId = AccountId;
                    sourceXHTML = null;
                    docName = string.Empty;
                    Device.ControlPanel.ViewSourceCode = false;
                    currPageInSim = "OsaMenuScreen";
                }

                int cssPosition = 0;
                if ((cssPosition = newURL.IndexOf("/css_Wide-VGA/")) > -1)
                {
                    newURL = newURL.Substring(cssPosition);
                }
                if ((cssPosition = newURL.IndexOf("/js_Wide-VGA/")) > -1)
                {
                    newURL = newURL.Substring(cssPosition);
                }
                if ((cssPosition = newURL.IndexOf("/Simulator_img/")) > -1)
                {
                    newURL = newURL.Substring(cssPosition);
                }
            }
            else
            {
                if (newURL.IndexOf("/osa_xhtml_Half-VGA.xsl") > -1)
                {
                    newURL = "/osa_xhtml_Half-VGA.xsl";
                }

                if (newURL.IndexOf("/osa_menu.xml") > -1)
                {
                    newURL = "/osa_menu.xml";

                    AllowBrowserSwitch = true;

                    string AccountId = ((OsaSimulator.Core.UISession)Device.UiSession).AccountId;
                    Device.UiSession = new UISession();
                    ((OsaSimulator.Core.UISession)Device.UiSession).AccountId = AccountId;
                    sourceXHTML = null;
                    docName = string.Empty;
                    Device.ControlPanel.ViewSourceCode = false;
                    currPageInSim = "OsaMenuScreen";
                }

                int cssPosition = 0;
                if ((cssPosition = newURL.IndexOf("/css_Half-VGA/")) > -1)
                {
                    newURL = newURL.Substring(cssPosition);
                }
                if ((cssPosition = newURL.IndexOf("/Simulator_img/")) > -1)
                {
                    newURL = newURL.Substring(cssPosition);
                }
            }

            // A path that maps to an existing file in the data directory is served locally and
            // never reaches the application host.
            if (File.Exists(Utils.GetDataItemPath(newURL)))
            {
                isOutputable = false;
                //Change binary data to string for the image and js files.

                HTTPResponse response = new HTTPResponse();

                using (BinaryReader sr = new BinaryReader(new FileStream(Utils.GetDataItemPath(newURL), FileMode.Open, FileAccess.Read)))
                {
                    // Replace the empty device name with the simulated device name for osa_templates.js file
                    if (newURL.IndexOf("osa_templates.js") > -1)
                    {
                        // read all contents in data array
                        byte[] data = new byte[sr.BaseStream.Length];
                        sr.Read(data, 0, (int)sr.BaseStream.Length);

                        // and convert from byte array to a string
                        string strTemplateContents = System.Text.Encoding.ASCII.GetString(data, 0, (int)sr.BaseStream.Length);
                        // Only the exact text CURRENT_DEVICE="" is replaced, becoming
                        // CURRENT_DEVICE="<DeviceName>"; a template that already holds a value is
                        // left unchanged. The text goes through ASCII in both directions.
                        strTemplateContents = strTemplateContents.Replace("CURRENT_DEVICE=\"\"", "CURRENT_DEVICE=\"" + Device.SimulatorConfig.DeviceName + "\"");
                        response.Body = System.Text.Encoding.ASCII.GetBytes(strTemplateContents);
                    }
                    else
                    {
                        // Other files are copied byte for byte into a body sized to the file
                        // length.
                        response.Body = new byte[sr.BaseStream.Length];
                        sr.Read(response.Body, 0, (int)sr.BaseStream.Length);
                    }

                    sr.Close();
                }

                // Local responses get a Content-Type from HTTPUtils.ContentTypeFromFile based on
                // the file name, a Content-Length equal to the body size, and no-cache.
                response.Status = "200 OK";
                response.Headers.Add("Content-Type", HTTPUtils.ContentTypeFromFile(Utils.GetDataItemPath(newURL)));
                response.Headers.Add("Connection", "close");
                response.Headers.Add("Content-Length", response.Body.Length.ToString(CultureInfo.InvariantCulture));
                response.Headers.Add("Cache-Control", "no-cache");

                // localFile tells converse to skip the browser-switch handling for this response.
                localFile = true;

                if (log.IsInfoEnabled)
                {
                    log.Info("HTTPConversation::getResponse() END");
                }

                return response;
            }
            else
            {
                // The upstream URL is rebuilt as app + session + path + file from the state saved
                // by updateStateFromUrl. With _query a=1 the tail is ?a=1, and an empty _query
                // adds no question mark.
                if (resetSession)
                {
                    url = _app + _path + _file + (_query.Length > 0 ? "?" + _query : "");
                }
                else
                {
                    url = _app + _session + _path + _file + (_query.Length > 0 ? "?" + _query : "");
                }

                // docName and currPageInSim are set before the request is sent, so they name the
                // page even when the connection fails.
                docName = _file;
                currPageInSim = _app + _file;
                // Set UISessionId
                url = SetQueryParamToUrl(url, "UISessionId", Device.UiSession.UISessionId);
                // Set DeviceId
                url = SetQueryParamToUrl(url, "DeviceId", HttpUtility.UrlEncode(Device.DeviceId));

                // Update headers
                UpdateRequestHeader(request);

                // A new TCP connection is opened for each request; the host:port form of _host
                // selects the port, otherwise 443 for HTTPS and 80 for HTTP.
                TcpClient tcpc = new TcpClient();
                tcpc.ReceiveTimeout = Device.Config.UITimeoutSeconds;

                try
                {
                    if (_host.IndexOf(":") > -1)
                    {
                        String[] arr = _host.Split(':');
                        tcpc.Connect(arr[0], int.Parse(arr[1], CultureInfo.InvariantCulture));
                    }
                    else if (isHTTPS)
                    {
                        tcpc.Connect(_host, 443);
                    }
                    else
                    {
                        tcpc.Connect(_host, 80);
                    }
                }
                catch (SocketException se)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(se.Message, se);
                    }

                    // A refused connection shows a warning, schedules the menu screen and returns
                    // an empty HTTPResponse instead of throwing.
                    MessageBox.Show(
                        Device.ControlPanel,
                        Generic.SERVER_NOT_RESPONDINGERRMSG,
                        Generic.ApplicationTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1,
                        (MessageBoxOptions)0);

                    Device.ControlPanel.BeginInvoke(new MethodInvoker(Device.ControlPanel.ShowOsaMenuScreen));
                    tcpc.Close();
                    return new HTTPResponse();
                }

                System.IO.Stream stream = null;
                SslStream sslStream = null;

                if (isHTTPS)
                {
                    // CertificateValidationCallback accepts the server certificate only when there
                    // are no SSL policy errors, and the name checked is the host without its port.
                    sslStream = new SslStream(tcpc.GetStream(), false, new RemoteCertificateValidationCallback(CertificateValidationCallback), null);

                    try
                    {
                        sslStream.AuthenticateAsClient(HostWithoutPort(_host));
                    }
                    catch (AuthenticationException ae)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error(ae.Message, ae);
                        }

                        tcpc.Close();
                        if (log.IsInfoEnabled)
                        {
                            log.Info(" HTTPConversation::getResponse() End");
                        }

                        // Handshake and stream failures during TLS setup are both reported as the
                        // 404 warning, and the menu screen is shown.
                        return ReportError(HTTPErrorCodes.HTTP404);
                    }
                    catch (System.IO.IOException ioe)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error(ioe.Message, ioe);
                        }

                        tcpc.Close();
                        if (log.IsInfoEnabled)
                        {
                            log.Info(" HTTPConversation::getResponse() End");
                        }

                        return ReportError(HTTPErrorCodes.HTTP404);
                    }
                }
                else
                {
                    stream = tcpc.GetStream();
                }

                HTTPRequest httpRequest = new HTTPRequest();
                httpRequest.Method = request.Method;
                url = url.Replace("opop=", "op=");
                // The Protocol marker that FixRedirectLocation appends is stripped before the URL
                // goes upstream.
                httpRequest.Url = RemoveItemFromQuery(url, "Protocol");
                // Client headers are copied and then the ones the simulator controls are
                // overwritten. The User-Agent names the configured product family and version,
                // Host names the application host, and Accept-Encoding is removed so the server is
                // offered no content codings.
                foreach (string s in request.Headers.Keys)
                {
                    httpRequest.Headers.Add(s, request.Headers[s]);
                }
                httpRequest.Headers["User-Agent"] = string.Format(
                                                      CultureInfo.InvariantCulture,
                                                      "OpenSystems/1.0; product-family=\"{0}\"; product-version=\"{1}\"",
                                                      Device.Config.Product_family,
                                                      Device.Config.Product_version);
                httpRequest.Headers["Host"] = _host;
                httpRequest.Headers["Cache-Control"] = "no-cache";
                // Connection: close asks the server to end the connection after its reply.
                httpRequest.Headers["Connection"] = "close";
                httpRequest.Headers["Accept"] = "text/*, image/gif, image/jpeg, image/pjpeg, image/bmp, */*";
                httpRequest.Headers.Remove("Accept-Encoding");

                // Only POST forwards the client body; other methods are sent without one.
                if (request.Method == "POST")
                {
                    httpRequest.Body = request.Body;
                }

                //Update the Referer to map proxy
                if (httpRequest.Headers.Contains("Referer"))
                {
                    string strReferer = (string)httpRequest.Headers["Referer"];
                    string strOriginalPrefix = string.Empty;
                    
                    strOriginalPrefix = strReferer.Substring(0, strReferer.LastIndexOf("//") + 2);
                    strReferer = HTTPProxy.UnMapUrl(strReferer, strOriginalPrefix);

                    httpRequest.Headers["Referer"] = strReferer;
                }

                // strPage is the last path segment with its leading slash and without the query,
                // e.g. /app/list.xml?x=1 gives /list.xml; it labels the trace view entry.
                string strPage = httpRequest.Url;
                int idx = strPage.IndexOf("?");
                if (idx > -1)
                {
                    strPage = strPage.Substring(0, idx);
                }

                idx = strPage.LastIndexOf("/");
                if (idx > -1)
                {
                    strPage = strPage.Substring(idx);
                }

                TraceView.WriteMessageRequest(strPage, MessageEndpoint.MFP, MessageEndpoint.App, MessageType.UI, httpRequest.ToString());

                // The StreamReader wrappers are only closed later; the reply bytes come from
                // HTTPUtils.ReadToEnd on the underlying stream.
                byte[] requestArray = httpRequest.ToByteArray();
                TextReader sr = null;

                if (isHTTPS)
                {
                    sslStream.Write(requestArray);
                    sslStream.Flush();

                    sr = new StreamReader(sslStream);
                    requestArray = HTTPUtils.ReadToEnd(sslStream);
                }
                else
                {
                    stream.Write(requestArray, 0, requestArray.Length);
                    sr = new StreamReader(stream);
                    requestArray = HTTPUtils.ReadToEnd(stream);
                }

                // If AbandonedUrl is set at this point the reply is discarded and null tells
                // converse to send nothing.
                if (AbandonedUrl)
                {
                    sr.Close();
                    tcpc.Close();
                    return null;
                }

                // HTTPUtils.Strip100s runs on the raw bytes before they are parsed into an
                // HTTPResponse.
                byte[] noContinueRequestArray = HTTPUtils.Strip100s(requestArray);

                // Need to verify if the CGI overrides ContentType and asks for a file download, 
                // if so, for now the NetFront receives a "Conversation Abort" message and gets killed in the process, 
                // creating the commands for NetFront in this scenario can change the platform abstraction
                if (request.Method == "GET" && httpRequest.Headers.Contains("Referer"))
                {
                    string reqUrl = (string)httpRequest.Headers["Referer"];
                    try
                    {
                        if (reqUrl.Contains("file"))
                        {
                            string url1 = reqUrl.Substring(0, reqUrl.LastIndexOf("file=") + 5);
                            string filename = reqUrl;
                            filename = filename.Remove(0, url1.Length);
                        }
                    }
                    catch (ArgumentOutOfRangeException outOfRange)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error(outOfRange.Message, outOfRange);
                        }
                    }
                }

                // originalResponse is cleared first, so a page fetched without developer support
                // cannot show the source of an older page.
                HTTPResponse response = new HTTPResponse(noContinueRequestArray);
                originalResponse = null;
                if (Device.ControlPanel.EnableDeveloperSupport)
                {
                    originalResponse = response.Body;
                }

                sr.Close();
                tcpc.Close();

                if (isOutputable == true)
                {
                    string s = response.Status;
                    TraceView.WriteMessageResponse(s, MessageEndpoint.App, MessageEndpoint.MFP, MessageType.UI, response.ToString());
                }

                // first check if page is of HTML
                if (HttpStatus.Ok == response.GenericStatus)
                {
                    // A 200 reply whose Content-Type contains text/html sets htmlResponse. With an
                    // authenticating and enabled EA session on a PSP model outside a simulated
                    // job, its raw source also becomes viewable.
                    if (null != response.Headers["Content-Type"] &&
                        response.Headers["Content-Type"].ToString().IndexOf("text/html") > -1)
                    {
                        htmlResponse = true;

                        if (Device.EaSession.Authenticating && Device.EaSession.Enabled && !Device.ControlPanel.simulateJob.Enabled
                            && ControlPanel.IsPspModel() && Device.ControlPanel.EnableDeveloperSupport)
                        {
                            sourceXHTML = originalResponse;
                            Device.ControlPanel.ViewSourceCode = true;
                        }
                    }
                }

                // Models without alternate-browser support cannot show HTML pages, so loading is
                // stopped and a warning is shown; the reply is still returned to converse.
                if (htmlResponse && (!ControlPanel.IsNetFrontSupported()))
                {
                    Device.ControlPanel.Browser.Stop();
                    MessageBox.Show(
                      Device.ControlPanel,
                      Generic.HTML_NOT_SUPPORTED,
                      Generic.ApplicationTitle,
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Warning,
                      MessageBoxDefaultButton.Button1,
                      (MessageBoxOptions)0);
                }

                string lowerType = null;

                // first check if response is of html
                if (null != response.Headers["Content-Type"])
                {
                    lowerType = ((string)response.Headers["Content-Type"]).ToLower(CultureInfo.InvariantCulture);
                }

                // length stays -1 when Content-Length is missing or is not an integer, which keeps
                // the charset warning below from firing.
                int length = -1;

                if (null != response.Headers["Content-Length"])
                {
                    Int32.TryParse(response.Headers["Content-Length"].ToString(), out length);
                }

                // The charset warning fires for a 200 reply longer than one byte that is not HTML,
                // not text/xml and not a BMP, GIF or JPEG image, while SwitchToNetFront is off.
                // For example, a 20-byte text/plain reply or an image/png reply triggers it, while
                // a text/xml page does not.
                if (length > 1 && !htmlResponse && (HttpStatus.Ok == response.GenericStatus) &&
                    (null != lowerType && (lowerType.IndexOf("text/xml") == -1
                    && lowerType.IndexOf("image/bmp") == -1
                    && lowerType.IndexOf("image/gif") == -1
                    && lowerType.IndexOf("image/jpg") == -1
                    && lowerType.IndexOf("image/jpeg") == -1))
                    && !Device.ControlPanel.SwitchToNetFront)
                {
                    MessageBox.Show(
                        Device.ControlPanel,
                        Generic.Message_CharsetMismatch,
                        Generic.ApplicationTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1,
                        (MessageBoxOptions)0);

                }

                // First check the NON-XHTML page is Text/XML and  
                // then check if valid URI is of XHTML
                if (response.Status.IndexOf("302") == -1
                    && null != response.Headers["Content-Type"]
                    && response.Headers["Content-Type"].ToString().IndexOf("text/xml") > -1)
                {
                    // PSP models do not render XML pages: loading is stopped and a warning shown,
                    // and then either the XML is returned as an escaped text page or the menu
                    // screen is scheduled.
                    if (ControlPanel.IsPspModel())
                    {
                        Device.ControlPanel.Browser.Stop();

                        MessageBox.Show(
                            Device.ControlPanel,
                            Generic.XHTML_NOT_SUPPORTED,
                            Generic.ApplicationTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1,
                            (MessageBoxOptions)0);

                        if (Device.EaSession.Authenticating && Device.EaSession.Enabled && !Device.ControlPanel.simulateJob.Enabled)
                        {
                            // The XML body is escaped by GetHtmlErrorPage and sent as text/html,
                            // so the embedded browser shows the markup as text; Content-Length is
                            // updated to the new body.
                            string strPageContent = GetHtmlErrorPage(response.BodyString("ASCII"));
                            response.Body = Encoding.ASCII.GetBytes(strPageContent);
                            response.Headers["Content-Length"] = response.Body.Length.ToString(CultureInfo.InvariantCulture);
                            response.Headers["Content-Type"] = "text/html";
                            response.Headers["Connection"] = "close";
                            response.Headers["Cache-Control"] = "no-cache";

                            //Set the source to display the NON-XHTML Page
                            if (Device.ControlPanel.EnableDeveloperSupport)
                            {
                                sourceXHTML = originalResponse;
                                Device.ControlPanel.ViewSourceCode = true;
                            }
                        }
                        else
                        {
                            Device.ControlPanel.BeginInvoke(new MethodInvoker(Device.ControlPanel.ShowOsaMenuScreen));
                        }

                        return response;
                    }

                    // if there exists relative URL in current page
                    _appBaseURL = request.Url.Substring(0, request.Url.LastIndexOf("/") + 1);

                    // CurrentLocale is split on commas and its third field is used as the charset,
                    // the same field UpdateRequestHeader sends as Accept-Charset. A locale with
                    // fewer than three fields throws IndexOutOfRangeException.
                    string locale = Device.UserConfig.CurrentLocale;
                    string[] aLocales = locale.Split(',');
                    string resCharset = aLocales[2].Trim();

                    bool schemaError = false;
                    // The body is decoded with the locale charset, not with a charset taken from
                    // the reply headers.
                    String strResp = response.BodyString(resCharset);

                    // The html element loses its attributes, including any namespace declaration,
                    // so that the .//input query below, which uses no namespace, can match
                    // elements of the page.
                    strResp = RemoveHtmlNamespace(strResp);
                    strResp = RemoveExtraDocTypeTag(strResp);

                    // Schema validation runs only while both SchemaValidation and
                    // EnableDeveloperSupport are on. Its result stops a second error popup when
                    // parsing fails later.
                    if (Device.ControlPanel.SchemaValidation &&
                        (Device.ControlPanel.EnableDeveloperSupport == true))
                    {
                        schemaError = ValidateSchemaOfXHTML(strResp);
                    }

                    string strPath = Utils.DataDir + "\\";

                    // Prepend the XML descriptor to the page content.
                    if (strResp.IndexOf("<?xml version='1.0'") == -1 && strResp.IndexOf("<?xml version=\"1.0\"") == -1)
                    {
                        // An XML declaration naming the locale charset is added unless one with
                        // version 1.0 in single or double quotes is already present.
                        strResp = "<?xml version='1.0' encoding='" + resCharset + "' ?>" + Environment.NewLine + strResp;
                    }

                    // The stylesheet is chosen by screen size and loaded from the data directory
                    // for each page.
                    XslTransform xslTransform = new XslTransform();
                    if (ControlPanel.IsVgaScreen() || ControlPanel.IsWideVgaScreen() || ControlPanel.IsWSVGAScreen())
                    {
                        xslTransform.Load(Utils.GetDataItemPath("\\osa_xhtml_Wide-VGA.xsl"));
                    }
                    else
                    {
                        xslTransform.Load(Utils.GetDataItemPath("\\osa_xhtml_Half-VGA.xsl"));
                    }

                    XmlDocument document = new XmlDocument();
                    // With no XmlResolver, external DTDs and entities named by the page are not
                    // fetched while parsing.
                    document.XmlResolver = null;

                    // Before parsing, &nbsp; is replaced by a placeholder, &apos; by a character
                    // reference without its semicolon, and then every & is escaped, so the parser
                    // meets no undefined entity. For example, a&nbsp;&amp;b becomes
                    // aBLABLABLA&amp;amp;b; the first and last substitutions are reversed on the
                    // output after the transform.
                    strResp = strResp.Replace("&nbsp;", "BLABLABLA");
                    // We support &apos; lets replace it with an ASCII  representation first
                    strResp = strResp.Replace("&apos;", "&#x27");
                    strResp = strResp.Replace("&", "&amp;");

                    // check if "<li" is followed by space.
                    if (strResp.IndexOf("<li") > -1)
                    {
                        // Each <li is scanned: after skipping whitespace, a self-closing <li/> is
                        // replaced by <li title=' '/>, and any other <li is copied unchanged. For
                        // example, <li /> becomes <li title=' '/>, while <li id='a'> is kept as it
                        // is.
                        StringBuilder result = new StringBuilder();
                        bool bInLi = false;
                        int nextLi = 0;

                        for (int i = 0; i < strResp.Length; )
                        {
                            if (!bInLi)
                            {
                                nextLi = strResp.IndexOf("<li", i);

                                // no more "<li",
                                if (-1 == nextLi)
                                {
                                    result.Append(strResp.Substring(i));
                                    break;
                                }
                                else
                                {
                                    result.Append(strResp.Substring(i, nextLi - i));
                                    // i moves past <li, and bInLi makes the next iterations
                                    // examine the characters that follow it.
                                    i = nextLi + "<li".Length;
                                    bInLi = true;
                                }
                            }
                            else
                            {
                                if (Char.IsWhiteSpace(strResp[i]))
                                {
                                    i++;
                                }
                                else
                                {
                                    if (strResp.Substring(i, 2).StartsWith("/>"))
                                    {
                                        result.Append("<li title=' '/>");
                                        i += "/>".Length;
                                    }
                                    else
                                    {
                                        // Appends the <li and the whitespace skipped so far;
                                        // scanning then resumes at the first non-space character,
                                        // which is not consumed.
                                        result.Append(strResp.Substring(nextLi, i - nextLi));
                                    }

                                    bInLi = false;
                                }
                            }
                        }

                        strResp = result.ToString();
                    }

                    try
                    {
                        // On a parse error the page is logged and shown as escaped text unless the
                        // schema check already reported it. DocumentElement then stays null and
                        // the link bookkeeping below is skipped.
                        document.LoadXml(strResp);
                    }
                    catch (XmlException ex)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error(ex.Message, ex);
                        }

                        Trace.WriteLine("Exception occured is: {0}", ex.Message);
                        if (!schemaError)
                        {
                            DisplayExtAppError(strResp);
                        }
                    }

                    XmlElement el = document.DocumentElement;
                    if (el != null)
                    {
                        // The id_prev input receives a PreviousUrl attribute holding the page
                        // shown before this one. LastUrl then advances to this page with its
                        // Protocol, UISessionId and DeviceId parameters removed.
                        XmlElement prev = (XmlElement)el.SelectSingleNode(".//input[@id='id_prev']");
                        string New_URL = url;

                        // If current URL has "?", which means it  has query parameters, we  need  to process it.
                        if (url.IndexOf("?") >= 0)
                        {
                            New_URL = RemoveItemFromQuery(New_URL, "Protocol");
                            New_URL = RemoveItemFromQuery(New_URL, "UISessionId");
                            New_URL = RemoveItemFromQuery(New_URL, "DeviceId");
                        }

                        if (prev != null)
                        {
                            prev.SetAttribute("PreviousUrl", LastUrl);
                        }

                        LastUrl = New_URL;
                    }

                    XPathNavigator navigator = document.CreateNavigator();
                    XsltArgumentList xslArgList = new XsltArgumentList();

                    // Add Extension object to xslt arguments for it to access path.
                    // Use file://  to accomplish better security because until now
                    // we've handled it by just  disabling external references in
                    // xsl, and because we now utilize embedded resources instead of
                    // file system, it is no longer necessary to leave external
                    // references open.
                    strPath = strPath.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    strPath = "file://" + strPath;
                    xslArgList.AddParam("path", "", strPath);

                    StringWriter outStream = new StringWriter(CultureInfo.InvariantCulture);

                    // Transform the XHTML and  produce the XHTML output.
                    xslTransform.Transform(navigator, xslArgList, outStream, null);
                    // With developer support on, the raw reply saved before transformation becomes
                    // the viewable source.
                    if (Device.ControlPanel.EnableDeveloperSupport)
                    {
                        sourceXHTML = originalResponse;
                        Device.ControlPanel.ViewSourceCode = true;
                    }
                    String output = outStream.ToString();
                    // Reverses the pre-parse substitutions so that &nbsp; and the page's own
                    // ampersands reach the browser.
                    output = output.Replace("&amp;", "&");
                    output = output.Replace("BLABLABLA", "&nbsp;");

                    // Prepend the XML descriptor to the page content.
                    output = "<?xml version='1.0' encoding='" + resCharset + "' ?>" + Environment.NewLine + output;

                    // if FullURL should be redirected to proxy.
                    // LDAP, Workflow and Rule no need to do this
                    output = UpdateFullUrls(output, _host, proxyport);

                    // SubstituteBody encodes the transformed page in the locale charset, and the
                    // Content-Type announces that same charset.
                    response.SubstituteBody(output, resCharset);
                    response.Headers["Content-Type"] = "text/html; charset=" + resCharset;
                }

                // Content-Length and no-cache are reset for every remote reply, because the body
                // may have been replaced above.
                response.Headers["Content-Length"] = response.Body.Length.ToString(CultureInfo.InvariantCulture);
                response.Headers["Cache-Control"] = "no-cache";

                if (log.IsInfoEnabled)
                {
                    log.Info("HTTPConversation::getResponse() END");
                }

                return response;
            }
        }

        /// <summary>
        /// Builds the names and IPv4 addresses under which the application host is known, used by
        /// UpdateFullUrls to recognise its links. An IP literal is reverse-resolved, and a name
        /// shorter than 126 characters is resolved forward; the DNS host name and each IPv4 address
        /// are joined with semicolons and split again, so a host resolving to name N with two IPv4
        /// addresses gives {N, ip1, ip2}. A FormatException or SocketException leaves only the
        /// semicolon placeholder, which splits into an empty array, while a null or empty input
        /// returns null.
        /// </summary>
        private static string[] GetAlternateNames(string addr)
        {
            string[] altName = null;

            if (!string.IsNullOrEmpty(addr))
            {
                string defalutReplace = ";";
                try
                {
                    IPAddress ipAddr;
                    IPHostEntry ipHost = null;
                    if (IPAddress.TryParse(addr, out ipAddr))
                    {
                        if (ipAddr.AddressFamily == AddressFamily.InterNetwork ||
                            ipAddr.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            ipHost = Dns.GetHostByAddress(ipAddr);
                        }
                    }
                    else
                    {
                        if (addr.Length < 126)
                        {
                            ipHost = Dns.GetHostByName(addr);
                        }
                    }

                    if (ipHost != null)
                    {
                        StringBuilder others = new StringBuilder(ipHost.HostName);
                        foreach (IPAddress ip in ipHost.AddressList)
                        {
                            if (ip.AddressFamily == AddressFamily.InterNetwork)
                            {
                                others.Append(";");
                                others.Append(ip.ToString());
                            }
                        }

                        defalutReplace = others.ToString();
                    }
                }
                catch (FormatException)
                {
                }
                catch (SocketException)
                {
                }

                altName = defalutReplace.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }

            return altName;
        }

        private static string UpdateFullUrls(string original, string _host, string proxyport)
        {
            String data = original;

            int stringpos = 0;
            String needle = "";
            IPHostEntry ipEntry = null;
            string[] altNames = GetAlternateNames(_host);
            while (stringpos < data.Length)
            {
                // Each search starts at stringpos, which sits just past the last processed link,
                // so rewritten text is not scanned again.
                int pos = data.Substring(stringpos).IndexOf(PrefixHttp);
                if (pos == -1)
                {
                    break;
                }

                stringpos += pos + PrefixHttp.Length;

                pos = data.Substring(stringpos).IndexOf("/");
                if (pos == -1)
                {
                    break;
                }

                // needle is cut at the first character that is not a letter, digit, hyphen or dot,
                // e.g. host:81/x gives host.
                needle = data.Substring(stringpos, pos);
                for (int i = 0; i < needle.Length; i++)
                {
                    if (!(Char.IsLetterOrDigit(needle[i]) || needle[i].Equals('-') || needle[i].Equals('.')))
                    {
                        needle = needle.Substring(0, i);
                        break;
                    }
                }

                stringpos += needle.Length;
                if (needle.IndexOf(":") > -1)
                {
                    continue;
                }

                bool b = false;
                Exception eip = null;

                try
                {
                    // An IP literal becomes a one-address host entry; text that does not parse
                    // falls back to the DNS lookup below.
                    IPAddress ipAddress = IPAddress.Parse(needle);
                    ipEntry = new IPHostEntry();
                    ipEntry.AddressList = new IPAddress[1];
                    ipEntry.AddressList[0] = ipAddress;
                }
                catch (ArgumentNullException ane)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ane.Message, ane);
                    }

                    b = true;
                    eip = ane;
                }
                catch (FormatException fe)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(fe.Message, fe);
                    }

                    b = true;
                    eip = fe;
                }
                catch (SocketException se)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(se.Message, se);
                    }

                    b = true;
                    eip = se;
                }

                if (b)
                {
                    Trace.WriteLine("Exception occured is: {0}", eip.Message);

                    // try as a host name instead of IP address
                    try
                    {
                        // When the name cannot be resolved the link is left as it is and scanning
                        // continues after its host.
                        ipEntry = Dns.GetHostByName(needle);
                    }
                    catch (SocketException se)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error(se.Message, se);
                        }

                        Trace.WriteLine("Exception occured is: {0}", se.Message);
                        continue;
                    }
                    catch (ArgumentNullException ane)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error(ane.Message, ane);
                        }

                        Trace.WriteLine("Exception occured is: {0}", ane.Message);
                        continue;
                    }
                    catch (ArgumentOutOfRangeException aore)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error(aore.Message, aore);
                        }

                        Trace.WriteLine("Exception occured is: {0}", aore.Message);
                        continue;
                    }
                }

                bool virtualIpFound = false;

                foreach (IPAddress ipaddress in ipEntry.AddressList)
                {
                    string hostIp = ipaddress.ToString();
                    bool nameMatches = false;
                    // An address equal to _host or to the loopback address matches directly;
                    // otherwise the link's host text itself is compared with each alternate name.
                    if (hostIp == _host || loopBackIP == hostIp)
                    {
                        nameMatches = true;
                    }
                    else if (altNames != null)
                    {
                        foreach (string name in altNames)
                        {
                            if (needle == name)
                            {
                                nameMatches = true;
                            }
                        }
                    }

                    if (nameMatches)
                    {
                        // Check if it is an href
                        string href = "href='http://" + needle;
                        string lookaheadStr = data.Substring(stringpos - href.Length, href.Length);

                        if (lookaheadStr == href)
                        {
                            // It is an href
                            // Now check if the href goes to a page or an ico
                            String bef = data.Substring(0, stringpos - href.Length);
                            String aft = data.Substring(stringpos);
                            String replace = "href='http://127.0.0.1:" + proxyport;

                            // Only no port or a default port keeps the link on the proxy. The
                            // replacement drops the host and port and keeps the path from its
                            // first slash.
                            if (aft.StartsWith("/") || aft.StartsWith(":80/") || aft.StartsWith(":443/"))
                            {
                                // replace
                                data = bef + replace + aft.Substring(aft.IndexOf("/"));
                                // stringpos moves to just after the inserted proxy prefix, so the
                                // path is scanned next.
                                stringpos = bef.Length + replace.Length;
                                virtualIpFound = true;
                                break;
                            }
                        }
                    }
                } // foreach System.Net.IPAddress ip in ipEntry.AddressList)

                if (!virtualIpFound)
                {
                    String replace = "http://127.0.0.1:" + proxyport + blockedURL;
                    String localhost = PrefixHttp + needle;
                    StringBuilder temp = new StringBuilder();
                    stringpos -= localhost.Length;

                    if (data.IndexOf(localhost + "/", stringpos) == stringpos)
                    {
                        temp.Append(localhost);
                        temp.Append("/");
                    }
                    else if (data.IndexOf(localhost + ":", stringpos) == stringpos)
                    {
                        int start = data.IndexOf(localhost + ":");
                        int end = data.IndexOf("/", start + localhost.Length);
                        temp.Append(data.Substring(start, end - start + 1));
                    }

                    localhost = temp.ToString();
                    if (data.IndexOf("href='" + localhost, stringpos - 6) == stringpos - 6)
                    {
                        String bef = data.Substring(0, stringpos);
                        String aft = data.Substring(stringpos + localhost.Length);
                        data = bef + replace + aft;
                    }

                    // stringpos advances by the length of the replacement whether or not a
                    // replacement was made.
                    stringpos += replace.Length;
                }
            }

            return data;
        }

        /// <summary>
        /// Adds queryParam=value when the name occurs nowhere in the URL, using ? or &amp;
        /// depending on whether a query already exists; for example, /app/p with DeviceId and X
        /// gives /app/p?DeviceId=X. When the name is found with an empty value, the value is
        /// inserted after its equals sign, so /p?UISessionId= becomes /p?UISessionId=X, while an
        /// existing non-empty value is kept. The search is a plain substring search, so the name
        /// appearing in the path or inside another parameter also counts as found.
        /// </summary>
        private static string SetQueryParamToUrl(string url, string queryParam, string value)
        {
            int paramIndex = url.IndexOf(queryParam);
            if (-1 == paramIndex)
            {
                if (url.IndexOf("?") > -1)
                {
                    url = url + "&" + queryParam + "=" + value;
                }
                else
                {
                    url = url + "?" + queryParam + "=" + value;
                }
            }
            else
            {
                string paramValue = string.Empty;
                int endPos = url.IndexOf("&", paramIndex) - paramIndex;
                if (endPos < 0)
                {
                    paramValue = url.Substring(paramIndex);
                }
                else
                {
                    paramValue = url.Substring(paramIndex, endPos);
                }

                paramValue = paramValue.Remove(0, queryParam.Length + 1);
                if (string.IsNullOrEmpty(paramValue))
                {
                    url = url.Insert(paramIndex + queryParam.Length + 1, value);
                }
            }

            return url;
        }

        /// <summary>
        /// Validates the page against the XSD named after its template class and returns true when
        /// it fails. The page is lowercased, &amp;nbsp; becomes a space and every &amp; is escaped
        /// so the XmlReader sees well-formed text. The template name comes from GetOsaTemplateName
        /// and selects data\Xml Schema\&lt;name&gt;.xsd under the application directory. A missing
        /// template name or schema file, a validation error, or a failed osa_list check all set
        /// schemaError, and the finally block then shows the body through DisplayExtAppError.
        /// </summary>
        private static bool ValidateSchemaOfXHTML(string strBody)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::ValidateSchemaOfXHTML) Begin");
            }

            bool schemaError = false;
            try
            {
                string tempPageContent = strBody.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                int iCol = tempPageContent.IndexOf("&nbsp;");
                if (iCol != -1)
                {
                    tempPageContent = tempPageContent.Replace("&nbsp;", " ");
                }

                iCol = tempPageContent.IndexOf("&");
                if (iCol != -1)
                {
                    tempPageContent = tempPageContent.Replace("&", "&amp;");
                }

                string strTemplateName = GetOsaTemplateName(tempPageContent);
                if (!string.IsNullOrEmpty(strTemplateName))
                {
                    // now strTemplateName string contains type of  Template
                    string strSchemaFileName = strTemplateName;

                    if (!File.Exists(
                            Utils.AppDir + "\\data\\Xml Schema\\" + strSchemaFileName + ".xsd"))
                    {
                        throw (new XmlSchemaException());
                    }

                    // Read OSA Template file
                    XmlReaderSettings xmlSettings = new XmlReaderSettings();
                    xmlSettings.Schemas.Add(
                        null,
                        Utils.AppDir + "\\data\\Xml Schema\\" + strSchemaFileName + ".xsd");

                    xmlSettings.ValidationType = ValidationType.Schema;

                    // The locale charset name is replaced by utf-8 in both its hyphen and
                    // underscore spellings, because the text is fed to the reader as UTF-8 bytes;
                    // for example, iso-8859-1 and iso_8859_1 both become utf-8.
                    string[] aLocales = Device.UserConfig.CurrentLocale.Split(',');
                    string responseCharSet = aLocales[2].Trim().ToLower(System.Globalization.CultureInfo.InvariantCulture);

                    //As the Charset specified in the HTML content may have standard name
                    //Later if this charset has to be used by other functions it won't be detected properly
                    //if it has a different name(it happens due to the standard name  of charset Web page using is different
                    //from NET specified charset)
                    //for ex. Shift_JIS should be changed to >shift_jis in order to be used in Encoding
                    //So, A fix has been done to replace with UTF-8 and used for schema validation
                    tempPageContent = tempPageContent.Replace(responseCharSet, "utf-8");
                    responseCharSet = responseCharSet.Replace("-", "_");
                    tempPageContent = tempPageContent.Replace(responseCharSet, "utf-8");

                    byte[] byteArray = Encoding.UTF8.GetBytes(tempPageContent.ToString());
                    using (MemoryStream stream = new MemoryStream(byteArray))
                    {
                        using (XmlReader vreader = XmlReader.Create(stream, xmlSettings))
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.XmlResolver = null;
                            doc.Load(vreader);
                        }
                    }

                    // For osa_list pages, every child of an li under html/body/form/ul must be an
                    // input or a text node, and each attribute name must occur in the list string.
                    // The attribute test is a substring match, so an attribute named val would
                    // pass.
                    if (strSchemaFileName == "osa_list")
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.XmlResolver = null;
                        xmldoc.LoadXml(tempPageContent);

                        XmlNodeList ulList = xmldoc.SelectNodes("html/body/form/ul");
                        foreach (XmlNode ul in ulList)
                        {
                            XmlNodeList lis = ul.SelectNodes("li");
                            foreach (XmlNode li in lis)
                            {
                                XmlNodeList inputs = li.ChildNodes;
                                foreach (XmlNode input in inputs)
                                {
                                    string name = input.Name;
                                    if (name != "input" && name != "#text")
                                    {
                                        throw (new ArgumentException());
                                    }

                                    string attrs = "id, name, type, class, title, value, checked, selected, disabled, readonly, onclick, postback, format, maxlength, keyboard";
                                    XmlAttributeCollection xmlAttrs = input.Attributes;
                                    if (xmlAttrs != null)
                                    {
                                        foreach (XmlAttribute attr in xmlAttrs)
                                        {
                                            if (!attrs.Contains(attr.Name))
                                            {
                                                throw (new ArgumentException());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    schemaError = true;
                }
            }
            catch (InvalidOperationException ioe)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ioe.Message, ioe);
                }

                schemaError = true;
            }
            catch (ArgumentNullException ane)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ane.Message, ane);
                }

                schemaError = true;
            }
            catch (ArgumentOutOfRangeException aore)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(aore.Message, aore);
                }

                schemaError = true;
            }
            catch (ArgumentException ae)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ae.Message, ae);
                }

                schemaError = true;
            }
            catch (XmlSchemaValidationException xsve)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(xsve.Message, xsve);
                }

                schemaError = true;
            }
            catch (XmlSchemaException xse)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(xse.Message, xse);
                }

                schemaError = true;
            }
            catch (XmlException xe)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(xe.Message, xe);
                }

                schemaError = true;
            }
            finally
            {
                if (schemaError)
                {
                    schemaError = true;
                    DisplayExtAppError(strBody);
                }
            }

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::ValidateSchemaOfXHTML() END");
            }

            return schemaError;
        }

        /// <summary>
        /// Returns the value of the first class attribute in the text, or an empty string when none
        /// is found. From the first occurrence of class it trims, drops one character taken to be
        /// the equals sign, trims again and reads up to the matching single or double quote; for
        /// example, &lt;div class = "osa_list"&gt; gives osa_list. An unquoted value gives an empty
        /// result, and a missing closing quote throws ArgumentOutOfRangeException, which
        /// ValidateSchemaOfXHTML turns into a schema error.
        /// </summary>
        private static string GetOsaTemplateName(string templateContent)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::GetOsaTemplateName() BEGIN");
            }

            string header = string.Empty;

            //body header div class="
            int iDiv = templateContent.IndexOf("class");

            if (-1 != iDiv)
            {
                // remove "body", "header", "div", "class"
                int classEndIndex = iDiv + "class".Length;

                string str = templateContent.Substring(classEndIndex, templateContent.Length - classEndIndex);

                // remove leading spaces
                str = str.Trim();

                int equal = str.IndexOf("=");
                if (-1 != equal)
                {
                    // remove "="
                    str = str.Substring(1, str.Length - 1);
                    // remove leading spaces
                    str = str.Trim();

                    // judge quota is single quota or double quota.
                    string quota = str.Substring(0, 1);
                    if ("'" == quota || "\"" == quota)
                    {
                        // remove quota
                        str = str.Substring(1, str.Length - 1);

                        // get the end of value
                        int endIndex = str.IndexOf(quota, 1);

                        // get the value
                        header = str.Substring(0, endIndex);

                        // remove leading space
                        header = header.Trim();
                    }
                }
            }

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::GetOsaTemplateName() END");
            }

            return header;
        }

        /// <summary>
        /// Shows the incorrect-format warning, stops the embedded browser, and writes the body,
        /// escaped by GetHtmlErrorPage, into its current document through MSHTML_HTMLDocumentClass
        /// after calling MshtmlContainer.CreateInstance.
        /// </summary>
        private static void DisplayExtAppError(string strBody)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::DisplayExtAppError() BEGIN");
            }

            MessageBox.Show(
                Device.ControlPanel,
                Generic.INCORRECT_FORMAT_ERRMSG,
                Generic.ApplicationTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning,
                MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0);

            Device.ControlPanel.Browser.Stop();

            MshtmlContainer.CreateInstance();
            MSHTML_HTMLDocumentClass document = new MSHTML_HTMLDocumentClass(Device.ControlPanel.Browser.Document);
            string strPageContent = GetHtmlErrorPage(strBody);
            document.IHTMLDocument2_write(strPageContent);

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::DisplayExtAppError() END");
            }
        }

        /// <summary>
        /// Wraps text in a minimal HTML page that displays it literally. &amp; is escaped first so
        /// the later &amp;lt; and &amp;gt; are not escaped twice, and each newline starts a new
        /// paragraph; for example, a&lt;b, newline, c gives
        /// &lt;html&gt;&lt;body&gt;&lt;p&gt;a&amp;lt;b&lt;/p&gt;&lt;p&gt;c&lt;/p&gt;&lt;/body&gt;&lt;/html&gt;.
        /// </summary>
        private static string GetHtmlErrorPage(string strBody)
        {
            string content = strBody;
            content = content.Replace("&", "&amp;");
            content = content.Replace("<", "&lt;");
            content = content.Replace(">", "&gt;");

            content = "<html><body><p>" + content.Replace("\n", "</p><p>") + "</p></body></html>";

            return content;
        }

        /// <summary>
        /// Update the header of the request.
        /// </summary>
        /// <param name="request">Client's request.</param>
        private static void UpdateRequestHeader(HTTPRequest request)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::UpdateRequestHeader() BEGIN");
            }

            // update header.
            string locale = Device.UserConfig.CurrentLocale;
            // The second comma-separated locale field is sent as Accept-Language and the third as
            // Accept-Charset; a locale with fewer than three fields throws
            // IndexOutOfRangeException.
            string[] aLocales = locale.Split(',');
            string headerLang = aLocales[1].Trim();
            string headerCharset = aLocales[2].Trim();

            request.Headers["Accept-Language"] = headerLang;
            // PSP models set Accept-Charset through the indexer, replacing any value from the
            // client; other models add it with Headers.Add.
            if (ControlPanel.IsPspModel())
            {
                request.Headers["Accept-Charset"] = headerCharset;
            }
            else
            {
                request.Headers.Add("Accept-Charset", headerCharset);
            }

            bool bUsingWebBrowser = false;
            string Color = "Color";
            string wsPort = "80;443";       // OSA V1.5 for Standard Application
            string waPort = "10080;10443";  // OSA V1.5 for Extended Application
            string resolution = "Wide-VGA";

            // The device name selects colour, resolution and browser headers. Any name not listed
            // leaves bUsingWebBrowser false, so no X-BC headers are sent.
            switch (Device.SimulatorConfig.DeviceName)
            {
                case "Half-VGA MX 30 Series":
                case "Half-VGA MX-M 32 Series":
                case "Half-VGA MX-M 35 Series":
                case "Half-VGA MX 35 Series":
                    Color = "Monochrome";
                    resolution = "Half-VGA";
                    bUsingWebBrowser = true;
                    break;
                case "480X272 MX-C 30 Series":
                case "480X272 MX-C 35 Series":
                case "MX-C 35 Printer Series":
                case "MX-B 35 Printer Series":
                    resolution = "480X272";
                    // The 480X272 group sets X-BC-Use-Alternative in every case and adds
                    // X-BC-Alternative only while AllowBrowserSwitch is true.
                    request.Headers["X-BC-Use-Alternative"] = "true";
                    if (AllowBrowserSwitch == true)
                    {
                        request.Headers["X-BC-Alternative"] = "NetFront/3.4";
                    }

                    bUsingWebBrowser = true;
                    break;
                case "Wide-VGA MX 30 Series":
                case "Wide-VGA MX-C 30 Series":
                case "Wide-VGA MX-C 35 Series":
                case "MX-B Series":
                case "MX-B 35 Series":
                case "Wide-VGA MX-M 32 Series":
                case "Wide-VGA MX-M 35 Series":
                case "MX 30 Series":
                case "MX 35 Series":
                case "Wide-VGA MX 35 Series":
                case "MX-M 35 Series":
                    if (AllowBrowserSwitch == true)
                    {
                        request.Headers["X-BC-Alternative"] = "NetFront/3.4";
                    }

                    bUsingWebBrowser = true;
                    break;
                case "WS-VGA MX 40 Series":
                    resolution = "Wide-SVGA";
                    if (AllowBrowserSwitch == true)
                    {
                        request.Headers["X-BC-Alternative"] = "NetFront/3.4";
                    }

                    // The WS-VGA case is the only one that adds X-OSA-Version, X-MachineId and
                    // X-Panel-Size.
                    request.Headers["X-OSA-Version"] = "4.0";
                    request.Headers["X-MachineId"] = Device.DeviceInfo.machineid;
                    request.Headers["X-Panel-Size"] = "10";
                    bUsingWebBrowser = true;
                    break;
                default:

                    break;
            }

            if (bUsingWebBrowser)
            {
                request.Headers["X-BC-Color"] = Color;
                request.Headers["X-BC-Resolution"] = resolution;
                // OSA40 models also announce port lists: X-WA-Port for extended applications and
                // X-WS-Port otherwise.
                if (Device.OSA40Model())
                {
                    if (_isExtended)
                    {
                        request.Headers["X-WA-Port"] = waPort;
                    }
                    else
                    {
                        request.Headers["X-WS-Port"] = wsPort;
                    }
                }
            }

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::UpdateRequestHeader() END");
            }
        }

        /// <summary>
        /// Fetches a print file from the application host over a new connection, without the page
        /// post-processing of getResponse. It picks the port and TLS as getResponse does and copies
        /// the client headers with Host and Connection: close. It rewrites an absolute-form request
        /// line to origin form and reads the reply with HTTPUtils.ReceiveLargeFiles before parsing
        /// it with HTTPResponse.CreateResponse; a TLS authentication failure is rethrown as
        /// IOException.
        /// </summary>
        public HTTPResponse GetPrintResponse(HTTPRequest request)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::GetPrintResponse() BEGIN");
            }

            if (null == request)
            {
                throw new ArgumentNullException("request");
            }

            string url = request.Url;

            // Find Protocol and saves type
            if (url.Contains("https"))
            {
                isHTTPS = true;
            }
            else if (url.Contains("http"))
            {
                isHTTPS = false;
            }

            TcpClient tcpc = new TcpClient();
            tcpc.ReceiveTimeout = Device.Config.UITimeoutSeconds;

            try
            {
                if (_host.IndexOf(":", StringComparison.CurrentCulture) > -1)
                {
                    String[] arr = _host.Split(':');
                    tcpc.Connect(arr[0], Int32.Parse(arr[1], CultureInfo.CurrentCulture));
                }
                else if (isHTTPS)
                {
                    tcpc.Connect(_host, 443);
                }
                else
                {
                    tcpc.Connect(_host, 80);
                }
            }
            catch (SocketException se)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(se.Message, se);
                }

                MessageBox.Show(
                    Device.ControlPanel,
                    Generic.SERVER_NOT_RESPONDINGERRMSG,
                    Generic.ApplicationTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1,
                    (MessageBoxOptions)0);

                Device.ControlPanel.BeginInvoke(new MethodInvoker(Device.ControlPanel.ShowOsaMenuScreen));
            }

            System.IO.Stream stream = null;
            SslStream sslStream = null;

            if (isHTTPS)
            {
                sslStream = new SslStream(tcpc.GetStream(), false, new RemoteCertificateValidationCallback(CertificateValidationCallback), null);
                try
                {
                    sslStream.AuthenticateAsClient(HostWithoutPort(_host));
                }
                catch (AuthenticationException ae)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ae.Message, ae);
                    }

                    tcpc.Close();
                    throw new IOException(ae.Message, ae);
                }
            }
            else
            {
                stream = tcpc.GetStream();
            }

            HTTPRequest httpRequest = new HTTPRequest();
            httpRequest.Method = request.Method;
            url = url.Replace("opop=", "op=");
            httpRequest.Url = url;

            foreach (string s in request.Headers.Keys)
            {
                httpRequest.Headers.Add(s, request.Headers[s]);
            }

            httpRequest.Headers["Host"] = _host;
            httpRequest.Headers["Connection"] = "close";
            byte[] requestArray = httpRequest.ToByteArray();

            string strRequest = System.Text.Encoding.ASCII.GetString(requestArray);
            if ((strRequest.IndexOf("GET http://", StringComparison.InvariantCultureIgnoreCase) == 0) ||
            (strRequest.IndexOf("GET https://", StringComparison.InvariantCultureIgnoreCase) == 0))
            {
                int colon = strRequest.IndexOf(PrefixHttp, StringComparison.InvariantCultureIgnoreCase);
                int colonLen = colon + 7;
                if (colon < 0 || colon > "GET http://".Length)
                {
                    colon = strRequest.IndexOf("https://", StringComparison.InvariantCultureIgnoreCase);
                    colonLen = colon + 8;
                }

                colonLen = strRequest.IndexOf("/", colonLen, StringComparison.InvariantCultureIgnoreCase);
                strRequest = "GET " + strRequest.Substring(colonLen);
                requestArray = System.Text.Encoding.ASCII.GetBytes(strRequest);
            }

            TextReader sr = null;

            if (isHTTPS)
            {
                sslStream.Write(requestArray);
                sslStream.Flush();

                sr = new StreamReader(sslStream);
                requestArray = HTTPUtils.ReceiveLargeFiles(sslStream);
            }
            else
            {
                stream.Write(requestArray, 0, requestArray.Length);

                sr = new StreamReader(stream);
                requestArray = HTTPUtils.ReceiveLargeFiles(stream);
            }

            HTTPResponse response = HTTPResponse.CreateResponse(requestArray);

            sr.Close();
            tcpc.Close();

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::GetPrintResponse() END");
            }

            return response;
        }

        /// <summary>
        /// Uploads a scanned file to the application as a chunked multipart/form-data POST built
        /// from the request URL. After the request headers, the part header, the file in blocks of
        /// up to 4096 bytes and the closing boundary are each sent as one chunk through
        /// WriteChunked, followed by the zero-length chunk. At most 10240 bytes of the reply are
        /// then read and discarded.
        /// </summary>
        public void postScanData(HTTPRequest request, string source, string destination, bool secure)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::postScanData() BEGIN");
            }

            if (null == request)
            {
                throw new ArgumentNullException("request");
            }

            string host = string.Empty;
            Uri requestUri;
            try
            {
                requestUri = new Uri(request.Url);
                // Uri.Port supplies the scheme's default port when the URL names none, so host
                // normally ends in :port; a malformed URL leaves host empty.
                host = requestUri.Host + ":" + requestUri.Port;
            }
            catch (UriFormatException)
            {
            }
            catch (ArgumentNullException)
            {
            }

            TcpClient tcpc = new TcpClient();
            tcpc.SendTimeout = Device.Config.UITimeoutSeconds;

            try
            {
                if (Device.ControlPanel.IsEOsaJob && host.IndexOf(":") > -1)
                {
                    //eOSA simulator does not require port number for eOSA scanjob
                    int length = host.IndexOf(":");
                    host = host.Remove(length);
                }
                if (host.IndexOf(":") > -1)
                {
                    String[] arr = host.Split(':');
                    tcpc.Connect(arr[0], Int32.Parse(arr[1], CultureInfo.InvariantCulture));
                }
                else if (secure)
                {
                    tcpc.Connect(host, 443);
                }
                else
                {
                    tcpc.Connect(host, 80);
                }
            }
            catch (SocketException se)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(se.Message, se);
                }

                MessageBox.Show(
                    Device.ControlPanel,
                    Generic.SERVER_NOT_RESPONDINGERRMSG,
                    Generic.ApplicationTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1,
                    (MessageBoxOptions)0);

                Device.ControlPanel.BeginInvoke(new MethodInvoker(Device.ControlPanel.ShowOsaMenuScreen));
            }

            NetworkStream stream = null;
            SslStream sslStream = null;
            System.IO.Stream strm = null;

            if (secure)
            {
                sslStream = new SslStream(tcpc.GetStream(), false, new RemoteCertificateValidationCallback(CertificateValidationCallback), null);
                try
                {
                    sslStream.AuthenticateAsClient(HostWithoutPort(host));
                }
                catch (AuthenticationException ae)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(ae.Message, ae);
                    }

                    tcpc.Close();
                    throw new IOException(ae.Message, ae);
                }
                strm = sslStream;
            }
            else
            {
                stream = tcpc.GetStream();
                strm = stream;
            }

            const string boundarystring = "------------------------";
            // The boundary is the fixed dash run plus the current tick count in hexadecimal, so it
            // differs between uploads.
            string boundary = boundarystring + DateTime.Now.Ticks.ToString("x");
            HTTPRequest httpRequest = new HTTPRequest();
            httpRequest.Method = request.Method;

            // An absolute URL is reduced to path plus query for the request line.
            if (request.Url.StartsWith(PrefixHttp) || request.Url.StartsWith("https://"))
            {
                Uri tempUri = new Uri(request.Url);
                // request.Url is changed in place, so the caller sees the shortened URL
                // afterwards.
                request.Url = tempUri.AbsolutePath;
                if (!String.IsNullOrEmpty(tempUri.Query))
                {
                    request.Url = request.Url + tempUri.Query;
                }
            }

            httpRequest.Url = RemoveItemFromQuery(request.Url, "Protocol");

            //this modification to httpRequest may be unnecessary but this simulation
            //worked when greater compision with the real device trace data was implemented
            //this may be sufficient but is likely not essential
            httpRequest.Headers["Host"] = host;

            httpRequest.Headers["Connection"] = "close";
            // With chunked transfer encoding no Content-Length is sent; each WriteChunked call
            // frames one chunk.
            httpRequest.Headers["Transfer-Encoding"] = "chunked";
            httpRequest.Headers["Content-Type"] = "multipart/form-data; charset=\"UTF-8\"; boundary=" + boundary;


            string postname = "file";
            // The part's Content-Type comes from HTTPFileTransporter.GetContentType for the source
            // path, and destination becomes the file name in Content-Disposition.
            string mimetype = HTTPFileTransporter.GetContentType(source);
            string fheader = "--" + boundary + "\r\n";

            //this generally should be "application/octet-stream" for scan 
            fheader += "Content-Type: " + mimetype + "\r\n";

            //this does not necessarily just one file.
            fheader += "Content-Disposition: form-data; name=\"" + postname
              + "\"; filename=\"" + destination + "\"\r\n\r\n";

            string fterminator = "\r\n--" + boundary + "\r\n";

            //note that byte count == char count in this case.
            byte[] headerbytes = System.Text.Encoding.ASCII.GetBytes(fheader);
            byte[] terminatorbytes = System.Text.Encoding.ASCII.GetBytes(fterminator);

            using (FileStream fileStream = new FileStream(source, FileMode.Open, FileAccess.Read))
            {
                byte[] requestArray = httpRequest.ToByteArray();

                strm.Write(requestArray, 0, requestArray.Length);

                //continue the post until whole size has been written
                //initial VERY basic implementation which will only transfer single file
                //setup some space for the chunked data length
                int recordlen = 10240 + 16 + 2;
                byte[] bytearr = new byte[recordlen];
                if (!secure)
                {
                    //if connection is http, we will get a continue reply, acknowledge that now.
                    Thread.Sleep(500);
                    // After the 500 ms pause, whatever the server has already sent, such as an
                    // interim reply, is drained into the buffer and ignored before the body is
                    // streamed.
                    if (stream.CanRead && stream.DataAvailable)
                    {
                        while (stream.DataAvailable)
                        {
                            //receive continue
                            stream.Read(bytearr, 16, 10240);
                        }
                    }
                }

                // The part header is copied to offset 16 so that WriteChunked can write its size
                // line in the space before it.
                Array.Copy(headerbytes, 0, bytearr, 16, headerbytes.Length);
                WriteChunked(strm, bytearr, 16, headerbytes.Length);

                // nextread shrinks to the remaining length for the last block, so a 10000-byte
                // file is sent as 4096, 4096 and 1808 bytes. An empty file reads nothing, and only
                // the part header and terminator are sent.
                int nextread = Math.Min(4096, (int)fileStream.Length);
                int thisread = 0;
                int totalRead = 0;
                while ((thisread = (fileStream.Read(bytearr, 16, nextread))) > 0)
                {
                    totalRead += thisread;
                    WriteChunked(strm, bytearr, 16, thisread);
                    if (nextread > fileStream.Length - totalRead)
                    {
                        nextread = (int)(fileStream.Length - totalRead);
                    }
                }

                //send the master record terminator
                Array.Copy(terminatorbytes, 0, bytearr, 16, terminatorbytes.Length);
                // The terminator begins with CRLF, which ends the file data before the boundary
                // line.
                WriteChunked(strm, bytearr, 16, terminatorbytes.Length);

                //send the zero record for terminating the chunking
                WriteChunked(strm, null, 16, 0);

                thisread = 0;

                // TLS reads get a 5 second timeout and an IOException is ignored; plain reads
                // happen only when data is already waiting. The reply is not examined either way.
                if (secure)
                {
                    if (sslStream.CanRead)
                    {
                        sslStream.ReadTimeout = 5000;
                        try
                        {
                            thisread = sslStream.Read(bytearr, 0, 10240);
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
                else if (strm.CanRead && stream.DataAvailable)
                {
                    thisread = strm.Read(bytearr, 0, 10240);
                }
            }

            strm.Close();

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::postScanData() END");
            }
        }

        /// <summary>
        /// Sends buffer to remote in context of Chunked Transfer Encoding.
        /// </summary>
        /// <param name="outStream">The stream to write to.</param>
        /// <param name="data">The data byte buffer. Can be <see langword="NULL"/> to
        /// send zero data (to indicate end of chunks).</param>
        /// <param name="offset">The offset in data buffer to start sending from.</param>
        /// <param name="length">Number of bytes in the data buffer to send.</param>
        private static void WriteChunked(System.IO.Stream outStream, byte[] data, int offset, int length)
        {
            if (data == null)
            {
                string val = "0\r\n\r\n";
                outStream.Write(System.Text.Encoding.ASCII.GetBytes(val), 0, val.Length);
                return;
            }

            if (offset < 0 || offset >= data.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            // The buffer must hold the payload plus a trailing CRLF. Room before offset for the
            // size line is not checked here, which is why callers leave 16 bytes there.
            if ((length + offset + "\r\n".Length) > data.Length || length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            // The chunk is framed in place: the hexadecimal size and a CRLF are written just
            // before offset, and a CRLF just after the payload, then everything goes out in one
            // Write. For example, offset 16 and length 4096 give size 1000, a start of 16 - 2 - 4
            // = 10, and 4 + 2 + 4096 + 2 = 4104 bytes written.
            string strLen = length.ToString("x", CultureInfo.InvariantCulture);
            int newBufStart = offset - "\r\n".Length - strLen.Length;
            int bytes = strLen.Length + "\r\n".Length + length + "\r\n".Length;

            Array.Copy(System.Text.Encoding.ASCII.GetBytes(strLen), 0, data, newBufStart, strLen.Length);
            Array.Copy(System.Text.Encoding.ASCII.GetBytes("\r\n"), 0, data, offset - "\r\n".Length, "\r\n".Length);
            Array.Copy(System.Text.Encoding.ASCII.GetBytes("\r\n"), 0, data, offset + length, "\r\n".Length);

            outStream.Write(data, newBufStart, bytes);
        }

        /// <summary>
        /// Accepts a server certificate only when the platform reports no SSL policy errors, so a
        /// certificate with chain or name errors makes AuthenticateAsClient fail.
        /// </summary>
        private static bool CertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Strips a :port suffix for use as the TLS target name, e.g. app:8443 gives app; a host
        /// without a colon is returned unchanged.
        /// </summary>
        private static string HostWithoutPort(string host)
        {
            int colon = host.IndexOf(':');
            return colon > -1 ? host.Substring(0, colon) : host;
        }

        /// <summary>
        /// Updates state according to new URL.
        /// </summary>
        /// <param name="url">Url string to be parsed.</param>
        private void updateStateFromUrl(string url)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::updateStateFromUrl() BEGIN");
            }

            string newHost = null;
            string newApp = null;
            string newSession = null;
            string path = null;
            string file = null;
            string query = null;

            // update using UrlParser instead of doing it ourselves
            HTTPUtils.ParseUrl(url, out newHost, out newApp, out newSession, out path, out file, out query);

            // A different non-empty host replaces _host, keeps the previous value in _oldHost and
            // clears _session, so the old host's session part is not sent to the new host.
            if ((null != newHost) && (newHost.Length > 0) && newHost != _host)
            {
                _oldHost = _host;
                _host = newHost;
                _session = "";
            }

            // Application and session keep their old values when the URL has none, so relative
            // requests stay in the same application; a URL that carries a session part also clears
            // ResetSession.
            if ((null != newApp) && (newApp.Length > 0))
            {
                _app = newApp;
            }

            if ((null != newSession) && (newSession.Length > 0))
            {
                _session = newSession;
                ResetSession = false;
            }

            // Path, file and query are replaced on every call, even with null or empty values from
            // the parser.
            _path = path;
            _file = file;
            _query = query;

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::updateStateFromUrl() END");
            }
        }

        /// <summary>
        /// Decides whether the page is opened in the alternate browser and, if so, hands it over
        /// through UseNetfrontBrowser. Nothing happens unless the model supports that browser and
        /// AllowBrowserSwitch is set. An HTML reply qualifies when its head holds a meta tag named
        /// browser whose content equals the value the last regex requires, and
        /// AddMetaTagForHtmlSampl inserts such a tag before the check. A URL whose text from the
        /// last dot onward is exactly .ejs also qualifies.
        /// </summary>
        private bool CheckForNetFrontBrowser(HTTPResponse response, string url)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::CheckForNetFrontBrowser() BEGIN");
            }

            string strBody = string.Empty;
            bool status = false;

            if (!ControlPanel.IsNetFrontSupported() || !AllowBrowserSwitch)
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("HTTPConversation::CheckForNetFrontBrowser() END");
                }

                return false;
            }

            if (htmlResponse)
            {
                strBody = response.BodyString("ASCII");
                strBody = AddMetaTagForHtmlSampl(strBody);

                // With Singleline and the greedy [\s\S]*, the head match runs from <head to the
                // last </head> in the body.
                Regex regHead = new Regex(@"<head(?:\s+(?:\S+\s*=\s*([""'])[\s\S]*\1)*)?\s*>[\s\S]*</head>", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
                Match match = regHead.Match(strBody);

                if (match.Length > 0)
                {
                    regHead = new Regex(@"<meta\s*(?:\S+\s*=\s*([""'])[\s\S]*\1\s+)*name\s*=\s*([""'])browser\2(?:\s+\S+\s*=\s*([""'])[\s\S]*\3)*\s*/?>", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
                    Match metaMatch = regHead.Match(match.Value);

                    if (metaMatch.Length > 0)
                    {
                        regHead = new Regex("content\\s*=\\s*([\"\'])NetFront\\1", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
                        Match contentMatch = regHead.Match(metaMatch.Value);

                        if (contentMatch.Length > 0)
                        {
                            status = true;
                        }
                    }
                }
            }

            // There are some extended apps that use content_type='text/xml' in the URL ending with *.e/*.ejs 
            // These extended app contents has to be displayed using NetFront and when running it on IE should
            // show proper error pop-up.
            int eIndex = url.LastIndexOf(".");
            string ext = eIndex >= 0 ? url.Substring(eIndex).ToLower(CultureInfo.InvariantCulture) : string.Empty;
            if (ext.Equals(".ejs"))
            {
                status = true;
            }

            if (status)
            {
                UseNetfrontBrowser(url);
            }
            return status;
        }

        /// <summary>
        /// Moves the display from the embedded browser to NFbrowser. It stops the embedded browser,
        /// sets SwitchToNetFront and clears SwitchToIE, configures and sizes NFbrowser, and passes
        /// it the UI session id, device id, port list and application type. It then applies proxy
        /// settings, starts the browser and navigates it to the absolute form of url.
        /// </summary>
        private void UseNetfrontBrowser(string url)
        {
            Device.ControlPanel.Browser.Stop();
            Device.ControlPanel.SwitchToNetFront = true;
            Device.ControlPanel.SwitchToIE = false;

            Device.ControlPanel.ConfigureNetFrontProperties();

            if (Device.OSA40Model())
            {
                initializeDisplaySize();
            }

            WebProxy proxy = WebProxy.GetDefaultProxy();

            if (Device.OSA40Model())
            {
                bool _isEOSA = _isExtended;
                bool _isSOSA = _isStandard;

                // The extended branch passes the raw DeviceId, while the standard and default
                // branches pass it URL-encoded.
                if (_isEOSA)
                {
                    Device.ControlPanel.NFbrowser.UISessionId = ((OsaSimulator.Core.UISession)Device.UiSession).UISessionId;
                    Device.ControlPanel.NFbrowser.DeviceId = Device.DeviceId;
                    Device.ControlPanel.NFbrowser.XWAPort = "10080;10443";
                    Device.ControlPanel.NFbrowser.OsaApptype = "extended";
                }

                if (_isSOSA)
                {
                    Device.ControlPanel.NFbrowser.UISessionId = ((OsaSimulator.Core.UISession)Device.UiSession).UISessionId;
                    Device.ControlPanel.NFbrowser.DeviceId = HttpUtility.UrlEncode(Device.DeviceId);
                    Device.ControlPanel.NFbrowser.OsaApptype = "standard";
                    Device.ControlPanel.NFbrowser.XWSPort = "80;443";
                }

                // A request marked neither extended nor standard is treated as standard and turns
                // _proxyEnabled off.
                if (!_isEOSA && !_isSOSA)
                {
                    Device.ControlPanel.NFbrowser.UISessionId = ((OsaSimulator.Core.UISession)Device.UiSession).UISessionId;
                    Device.ControlPanel.NFbrowser.DeviceId = HttpUtility.UrlEncode(Device.DeviceId);
                    Device.ControlPanel.NFbrowser.XWSPort = "80;443";
                    Device.ControlPanel.NFbrowser.OsaApptype = "standard";
                    _proxyEnabled = false;
                }

                // Proxy settings apply only to extended applications with a configured proxy host
                // and the proxy flag from the request. In that case the browser is reloaded and
                // its session values are set again before SetProxy; the BSTR holding the password
                // is freed in finally even when the conversion throws.
                UserConfig cfg = UserConfig.Load();
                if (_isEOSA)
                {
                    if (cfg.ProxyHost != null && cfg.ProxyHost.Length > 0)
                    {
                        if (_proxyEnabled)
                        {
                            Device.ControlPanel.NFbrowser.ReloadBrowser();
                            Device.ControlPanel.NFbrowser.UISessionId = ((OsaSimulator.Core.UISession)Device.UiSession).UISessionId;
                            Device.ControlPanel.NFbrowser.DeviceId = Device.DeviceId;
                            Device.ControlPanel.NFbrowser.XWAPort = "10080;10443";
                            Device.ControlPanel.NFbrowser.OsaApptype = "extended";
                            Device.ControlPanel.NFbrowser.GetProxySettingsValue(true);

                            string pass = cfg.ProxyPassword;
                            System.Security.SecureString ss = Preferences.DecryptString(pass);
                            IntPtr ptr = IntPtr.Zero;
                            string passText = null;

                            try
                            {
                                // You must put the Marshal.ZeroFreeBSTR call in a finally block to ensure that native memory gets freed even if the operations on the string fail with an exception.
                                ptr = Marshal.SecureStringToBSTR(ss);
                                passText = Marshal.PtrToStringBSTR(ptr);
                            }
                            finally
                            {
                                Marshal.FreeBSTR(ptr);
                            }

                            Device.ControlPanel.NFbrowser.SetProxy(cfg.ProxyHost, cfg.ProxyHttpPort, cfg.ProxyHttpsPort, "localhost", cfg.ProxyUsername, passText);
                            Device.ControlPanel.ResizeNetFrontBrowser(1024, 544, new Point(466, 466), new Point(87, 113));
                            Device.ControlPanel.NFbrowser.EnableMouse();
                        }
                        else
                        {
                            Device.ControlPanel.NFbrowser.GetProxySettingsValue(false);
                        }
                    }
                }
                else
                {
                    Device.ControlPanel.NFbrowser.OsaApptype = "standard";
                    Device.ControlPanel.NFbrowser.UISessionId = ((OsaSimulator.Core.UISession)Device.UiSession).UISessionId;
                    Device.ControlPanel.NFbrowser.DeviceId = HttpUtility.UrlEncode(Device.DeviceId);
                    Device.ControlPanel.NFbrowser.XWSPort = "80;443";
                    Device.ControlPanel.NFbrowser.GetProxySettingsValue(false);
                }
            }
            else
            {
                Device.ControlPanel.NFbrowser.UISessionId = ((OsaSimulator.Core.UISession)Device.UiSession).UISessionId;
                Device.ControlPanel.NFbrowser.DeviceId = HttpUtility.UrlEncode(Device.DeviceId);
                Device.ControlPanel.NFbrowser.XWSPort = "80;443";
            }

            Device.ControlPanel.NFbrowser.StartBrowser();
            if (Device.OSA40Model())
            {
                Device.ControlPanel.NFbrowser.MaxStreams = 4;
            }

            string fullurl = url;
            if (url.IndexOf("://") <= 0)
            {
                if (isHTTPS)
                {
                    fullurl = "https://" + _host + url;
                }
                else
                {
                    fullurl = PrefixHttp + _host + url;
                }
            }

            fullurl = RemoveItemFromQuery(fullurl, "UISessionId");
            fullurl = RemoveItemFromQuery(fullurl, "DeviceId");
            fullurl = RemoveItemFromQuery(fullurl, "Protocol");


            Uri tempUri = new Uri(fullurl);
            string appPath = tempUri.AbsolutePath;
            // _appBaseURL becomes the directory of the path, e.g. /app/dir/ for /app/dir/p.html.
            if (!String.IsNullOrEmpty(appPath))
            {
                _appBaseURL = appPath.Substring(0, appPath.LastIndexOf("/") + 1);
            }

            string[] locale = Device.UserConfig.CurrentLocale.Split(',');
            // The second locale field is the same language that UpdateRequestHeader sends as
            // Accept-Language.
            Device.ControlPanel.NFbrowser.Language = locale[1].Trim();

            // On non-PSP models, a hidden NFbrowser makes the embedded browser load a blank page
            // first.
            if (!ControlPanel.IsPspModel())
            {
                if (!Device.ControlPanel.NFbrowser.Visible)
                {
                    Device.ControlPanel.Browser.Navigate("about:blank");
                }
            }

            Device.ControlPanel.NFbrowser.Navigate(fullurl);
        }

        private static string GetIPOfTheMachine()
        {
            string hostName = Dns.GetHostName();
            IPHostEntry hostEntry = Dns.GetHostByName(hostName);
            IPAddress[] addressList = hostEntry.AddressList;
            return addressList[0].ToString();
        }

        /// <summary>
        /// Creates response to be shown to the client in case of
        /// any kind of errors.
        /// </summary>
        /// <param name="errorMessage">Error message to be shown.</param>
        /// <returns>HTTPResponse</returns>
        private static HTTPResponse ReportError(string errorMessage)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::ReportError() Begin ");
            }

            // Loading is stopped before the modal warning and the menu is scheduled with
            // BeginInvoke; the caller receives an empty HTTPResponse to send back.
            Device.ControlPanel.Browser.Stop();
            MessageBox.Show(
                Device.ControlPanel,
                errorMessage,
                Generic.ApplicationTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning,
                MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0);

            Device.ControlPanel.BeginInvoke(new MethodInvoker(Device.ControlPanel.ShowOsaMenuScreen));

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::ReportError() End ");
            }

            return new HTTPResponse();
        }

        /// <summary>
        /// Replaces the opening html tag and its quoted attributes with a bare &lt;html&gt;, e.g.
        /// &lt;html lang='en' xmlns='...'&gt; becomes &lt;html&gt;. Every identical copy of that
        /// tag text is replaced, and a tag with an unquoted attribute value does not match and is
        /// kept.
        /// </summary>
        private static string RemoveHtmlNamespace(string bodyString)
        {
            Regex regEx = new Regex(@"<html(?:\s+(?:\S+\s*=\s*([""'])[^""']*\1)*)\s*>", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

            Match match = regEx.Match(bodyString);
            if (!String.IsNullOrEmpty(match.Value))
            {
                bodyString = bodyString.Replace(match.Value, "<html>");
            }

            return bodyString;
        }

        /// <summary>
        /// Inserts a Browser meta tag on a new line right after &lt;head&gt; or &lt;HEAD&gt;, or at
        /// the very start when neither exists; for example, &lt;html&gt;&lt;head&gt;&lt;title&gt;
        /// gets the tag between &lt;head&gt; and &lt;title&gt;. When the body contains &lt;meta and
        /// already contains the tag's content word, nothing is added; with no &lt;meta at all, the
        /// tag is added without that check.
        /// </summary>
        private static string AddMetaTagForHtmlSampl(string respBody)
        {
            String metaTag = Environment.NewLine + "<meta name=\"Browser\" content=\"NetFront\"/>";
            int index = 0;
            if (respBody.Contains("<meta") && respBody != null)
            {
                if (!respBody.Contains("NetFront"))
                {
                    if (respBody.Contains("<head>"))
                    {
                        index = respBody.IndexOf("<head>") + 6;
                    }
                    else if (respBody.Contains("<HEAD>"))
                    {
                        index = respBody.IndexOf("<HEAD>") + 6;
                    }

                    respBody = respBody.Insert(index, metaTag);
                }
            }
            else
            {
                if (respBody.Contains("<head>"))
                {
                    index = respBody.IndexOf("<head>") + 6;
                }
                else if (respBody.Contains("<HEAD>"))
                {
                    index = respBody.IndexOf("<HEAD>") + 6;
                }

                respBody = respBody.Insert(index, metaTag);
            }

            return respBody;
        }

        /// <summary>
        /// Trims the text and, when it starts with &lt; and contains DOCTYPE html PUBLIC, removes
        /// everything from the start up to and including the first &gt;. For a page that begins
        /// with that declaration, &lt;!DOCTYPE html PUBLIC "..."&gt;, newline, &lt;html&gt; becomes
        /// newline, &lt;html&gt;.
        /// </summary>
        private static string RemoveExtraDocTypeTag(string bodyString)
        {
            bodyString = bodyString.Trim();

            if ((bodyString.Contains("DOCTYPE html PUBLIC"))
                && bodyString.StartsWith("<"))
            {
                int index = bodyString.IndexOf("DOCTYPE");
                string tempString = bodyString.Substring(0, index);
                index = tempString.LastIndexOf(tempString);
                int end = bodyString.IndexOf('>', index);
                bodyString = bodyString.Remove(index, end + 1);
            }

            return bodyString;
        }

        /// <summary>
        /// True only on PSP models for a URL starting with /osa_menu.xml; converse then serves the
        /// local HTML menu instead of the XML one.
        /// </summary>
        private static bool IsHtmlMenuScreen(HTTPRequest request)
        {
            if (ControlPanel.IsPspModel())
            {
                if (!string.IsNullOrEmpty(request.Url) &&
                    (request.Url.StartsWith("/osa_menu.xml")))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Serves local screen pages for URLs beginning with // on PSP models. The send, copy,
        /// print and offline keys map to fixed files and record currPageInSim. Any other value is
        /// read by name from data\Screens\480X272 with its query removed, e.g. //info.htm?x=1 reads
        /// info.htm, and leaves currPageInSim unchanged. Like the menu, it starts a new UISession
        /// that keeps the AccountId and passes the new id to NFbrowser, and a missing file makes
        /// the FileStream constructor throw FileNotFoundException.
        /// </summary>
        private static HTTPResponse GetHtmlMainScreen(string imageType)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::GetHtmlMainScreen() START");
            }

            HTTPResponse response = new HTTPResponse();

            string newURLtemp = null;
            if (imageType.StartsWith("//ImageSendBtn"))
            {
                currPageInSim = "Image_Send_scan_main_page_480X270.htm";
                newURLtemp = Utils.GetDataItemPath("\\data\\Screens\\480X272\\Image_Send_scan_main_page_480X270.htm");
            }
            else if (imageType.StartsWith("//CopyBtn"))
            {
                currPageInSim = "copy_main_page_480X270.htm";
                newURLtemp = Utils.GetDataItemPath("\\data\\Screens\\480X272\\copy_main_page_480X270.htm");

            }
            else if (imageType.StartsWith("//PrintBtn"))
            {
                currPageInSim = "print_main_page_480X270.htm";
                newURLtemp = Utils.GetDataItemPath("\\data\\Screens\\480X272\\print_main_page_480X270.htm");

            }
            else if (imageType.StartsWith("//EAOfflinePage"))
            {
                currPageInSim = "EAOfflinePage.htm";
                newURLtemp = Utils.GetDataItemPath("\\data\\Screens\\EAOfflinePage.htm");
            }
            else
            {
                string filetemp = imageType.Substring(2);
                if (filetemp.IndexOf("?") > -1)
                {
                    filetemp = filetemp.Substring(0, (filetemp.IndexOf("?")));
                }
                newURLtemp = "\\data\\Screens\\480X272\\" + filetemp;
                newURLtemp = Utils.GetDataItemPath(newURLtemp);
            }

            using (BinaryReader sr = new BinaryReader(new FileStream(newURLtemp, FileMode.Open, FileAccess.Read)))
            {
                response.Body = new byte[sr.BaseStream.Length];
                sr.Read(response.Body, 0, (int)sr.BaseStream.Length);
                sr.Close();
            }

            response.Status = "200 OK";
            response.Headers.Add("Content-Type", HTTPUtils.ContentTypeFromFile(newURLtemp));
            response.Headers.Add("Connection", "close");
            response.Headers.Add("Content-Length", response.Body.Length.ToString(CultureInfo.InvariantCulture));
            response.Headers.Add("Cache-Control", "no-cache");

            localFile = true;

            string AccountId = ((OsaSimulator.Core.UISession)Device.UiSession).AccountId;
            Device.UiSession = new UISession();
            ((OsaSimulator.Core.UISession)Device.UiSession).AccountId = AccountId;
            Device.ControlPanel.NFbrowser.UISessionId = ((OsaSimulator.Core.UISession)Device.UiSession).UISessionId;

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::GetHtmlMainScreen() END");
            }

            return response;
        }

        /// <summary>
        /// Serves the local osa_menu.html as a 200 no-cache response and marks it as a local file.
        /// It also starts a new UISession keeping the AccountId, records OsaMenuScreen as the
        /// current page, and passes the new session id to NFbrowser.
        /// </summary>
        private static HTTPResponse GetHtmlMenuScreen()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::GetHtmlMenuScreen() START");
            }

            HTTPResponse response = new HTTPResponse();

            string newURLtemp = Utils.GetDataItemPath("/osa_menu.html");
            using (BinaryReader sr = new BinaryReader(new FileStream(newURLtemp, FileMode.Open, FileAccess.Read)))
            {
                response.Body = new byte[sr.BaseStream.Length];
                sr.Read(response.Body, 0, (int)sr.BaseStream.Length);
                sr.Close();
            }

            response.Status = "200 OK";
            response.Headers.Add("Content-Type", HTTPUtils.ContentTypeFromFile(newURLtemp));
            response.Headers.Add("Connection", "close");
            response.Headers.Add("Content-Length", response.Body.Length.ToString(CultureInfo.InvariantCulture));
            response.Headers.Add("Cache-Control", "no-cache");

            localFile = true;

            string AccountId = ((OsaSimulator.Core.UISession)Device.UiSession).AccountId;
            Device.UiSession = new UISession();
            ((OsaSimulator.Core.UISession)Device.UiSession).AccountId = AccountId;

            currPageInSim = "OsaMenuScreen";

            Device.ControlPanel.NFbrowser.UISessionId = ((OsaSimulator.Core.UISession)Device.UiSession).UISessionId;

            if (log.IsInfoEnabled)
            {
                log.Info("HTTPConversation::GetHtmlMenuScreen() END");
            }

            return response;
        }

        private static string FixRedirectLocation(string requestUrl, string redirectUrl)
        {
            string protocol = string.Empty;

            // Find protocol from location to add to redirect url
            if (redirectUrl.StartsWith("http"))
            {
                protocol = HTTPProxy.GetProtocol(redirectUrl);
            }
            else if (redirectUrl.StartsWith("/") && requestUrl.StartsWith("http"))
            {
                protocol = HTTPProxy.GetProtocol(requestUrl);
            }

            // Map url to point at proxy
            redirectUrl = HTTPProxy.MapUrl(redirectUrl);

            // The document.locale only works on an absolute url, since redirect is an absolute url, it thinks 
            // we have changed domains, and prevents document.locale from working. So we cannot map the url outside
            // the HTTP server when in PSP mode.
            // Required to support JavaScript AJAX modal dialogue
            if (ControlPanel.IsPspModel())
            {
                redirectUrl = redirectUrl.Replace("://localhost", "://127.0.0.1");
            }

            // if there is a protocol, add it to querystring
            if (!string.IsNullOrEmpty(protocol))
            {
                if (redirectUrl.IndexOf("?") >= 0)
                {
                    redirectUrl = redirectUrl + "&Protocol=" + protocol;
                }
                else
                {
                    redirectUrl = redirectUrl + "?Protocol=" + protocol;
                }
            }

            return redirectUrl;
        }


        /// <summary>
        /// Removes an item from the query of given url.
        /// </summary>
        /// <param name="url">URL to be parsed.</param>
        /// <param name="itemName">Item to be removed.</param>
        private static string RemoveItemFromQuery(string url, string itemName)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            if (string.IsNullOrEmpty(itemName))
            {
                throw new ArgumentNullException("itemName");
            }

            // The parameter is looked for after ? first, then after &, and is cut out with its
            // value; the separator before it is kept only when another parameter follows. For
            // example, /a?Protocol=https&x=1 gives /a?x=1, and /a?x=1&Protocol=http gives /a?x=1.
            // The match is by prefix, so ?ProtocolX=1 is removed as well.
            int startPoint = url.IndexOf("?" + itemName);
            if (startPoint < 0)
            {
                startPoint = url.IndexOf("&" + itemName);
            }

            if (startPoint < 0)
            {
                return url;
            }

            int endPoint = url.IndexOf("&", startPoint + 1);
            string newUrl = url.Substring(0, startPoint);

            if (endPoint > 0)
            {
                newUrl = newUrl + url.Substring(startPoint, 1) + url.Substring(endPoint + 1);
            }

            return newUrl;
        }


        /// <summary>
        /// Resizes NFbrowser according to the screen flags parsed from the last request. The checks
        /// are independent, so with several flags set the last matching call wins, and with none
        /// set the size is left as it is.
        /// </summary>
        public static void initializeDisplaySize()
        {
            if (_isFitToScreen)
            {
                Device.ControlPanel.ResizeNetFrontBrowser(645, 544, new Point(466, 466), new Point(87, 113));
            }

            if (_isFullScreen)
            {
                Device.ControlPanel.ResizeNetFrontBrowser(1024, 544, new Point(466, 466), new Point(87, 113));
            }

            if (_isCompatible)
            {
                Device.ControlPanel.ResizeNetFrontBrowser(645, 395, new Point(466, 466), new Point(87, 113));
            }
        }
        #endregion
    }
}
