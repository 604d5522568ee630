// Stand-in for the native half of NFWrapper: the embedded browser engine, reached by NFBrowser
// through the global Module. The engine is not available on this machine. This stand-in renders
// nothing and runs no script: a navigation fetches the address over HTTP (through the proxy when
// proxy use is on, with the OSA headers set), and ready state, URL, stream, status and HTTP error
// code report that fetch. Script subscriptions are kept; the other settings are only stored.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using NFWrapper;

/// <summary>
/// The engine's global entry points. Strings returned as sbyte* stay valid until the next call of
/// the same member (for headers, with the same header).
/// </summary>
internal static unsafe class Module
{
    private const string UserAgent = "Mozilla/4.0 (compatible; NFWrapper engine stand-in)";

    private static readonly object sync = new object();
    private static readonly Dictionary<JavascriptEvent, JsEventCallback> jsEvents = new Dictionary<JavascriptEvent, JsEventCallback>();
    private static readonly Dictionary<JavascriptDlgEvent, JsDispEventCallback> jsDispEvents = new Dictionary<JavascriptDlgEvent, JsDispEventCallback>();
    private static readonly string[] headers = new string[Enum.GetValues(typeof(OsaHeader)).Length];
    private static readonly IntPtr[] headerBuffers = new IntPtr[headers.Length];
    private static IntPtr urlBuffer = IntPtr.Zero;
    private static IntPtr userAgentBuffer = IntPtr.Zero;

    private static int hwnd;
    private static bool running;
    private static int generation;
    private static WebRequest current;
    private static int readyState;
    private static string url;
    private static byte[] stream;
    private static int statusCode;
    private static int httpErrorCode;

    private static bool useProxy;
    private static string proxyHost;
    private static int proxyHttpPort;
    private static int proxyHttpsPort;
    private static string noProxy;
    private static string proxyUser;
    private static string proxyPwd;
    private static string authUser;
    private static string authPwd;

    private static bool mouseEnabled = true;
    private static bool visualFocus;
    private static int maxStreams;
    private static int promptResult;
    private static string promptMessage;
    private static int confirmResult;
    private static int authCheckBoxResult;
    private static int authResult;
    private static int dialogMaxX, dialogMaxY, dialogX, dialogY;

    #region Life cycle
    public static void Create(int window)
    {
        hwnd = window;
    }

    public static void BootApplication()
    {
        running = true;
    }

    public static void ReAttachUrlMonMoniker()
    {
        running = true;
    }

    public static void StopAsync()
    {
        lock (sync)
        {
            if (current != null)
            {
                // The fetch's result is dropped; the engine is left with nothing loading.
                generation++;
                current.Abort();
                current = null;
                readyState = 0;
            }
        }
    }

    public static void StopAsyncWorkerThreads()
    {
        StopAsync();
        running = false;
    }

    public static void CleanupApplication()
    {
        StopAsyncWorkerThreads();
        lock (sync)
        {
            jsEvents.Clear();
            jsDispEvents.Clear();
            Array.Clear(headers, 0, headers.Length);
            readyState = 0;
            url = null;
            stream = null;
            statusCode = 0;
            httpErrorCode = 0;
            useProxy = false;
            proxyHost = noProxy = proxyUser = proxyPwd = authUser = authPwd = null;
        }
    }
    #endregion

    #region Navigation
    /// <summary>
    /// Starts fetching the address on a worker thread. Returns false when the engine is stopped or
    /// the scheme cannot be fetched.
    /// </summary>
    public static bool Navigate(string address)
    {
        WebRequest request;
        int gen;
        lock (sync)
        {
            if (!running)
            {
                return false;
            }

            try
            {
                request = WebRequest.Create(AddSessionQuery(address));
            }
            catch (NotSupportedException)
            {
                return false;
            }

            HttpWebRequest http = request as HttpWebRequest;
            if (http != null)
            {
                http.UserAgent = UserAgent;
                AddOsaHeaders(http);
                http.Proxy = useProxy ? CreateProxy() : null;
                if (authUser != null)
                {
                    http.Credentials = new NetworkCredential(authUser, authPwd);
                }
            }

            StopAsync();
            gen = ++generation;
            current = request;
            readyState = 1;
            url = address;
            stream = null;
            statusCode = 0;
            httpErrorCode = 0;
        }

        ThreadPool.QueueUserWorkItem(delegate { Fetch(request, gen); });
        return true;
    }

    private static void Fetch(WebRequest request, int gen)
    {
        WebResponse response = null;
        try
        {
            response = request.GetResponse();
        }
        catch (WebException e)
        {
            // An HTTP error still carries a page; a failed connection carries none.
            response = e.Response;
            Debug.WriteLine("NFWrapper engine: " + e.Message);
        }

        byte[] body = null;
        int status = 0;
        string finalUrl = null;
        if (response != null)
        {
            using (response)
            {
                HttpWebResponse http = response as HttpWebResponse;
                status = (http != null) ? (int)http.StatusCode : 200;
                finalUrl = response.ResponseUri.ToString();
                try
                {
                    using (Stream s = response.GetResponseStream())
                    using (MemoryStream ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        body = ms.ToArray();
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine("NFWrapper engine: " + e.Message);
                }
            }
        }

        lock (sync)
        {
            if (gen != generation)
            {
                return;
            }

            current = null;
            if (finalUrl != null)
            {
                url = finalUrl;
            }

            stream = body;
            statusCode = status;
            httpErrorCode = (status >= 400) ? status : 0;
            readyState = 4;
        }
    }

    private static string AddSessionQuery(string address)
    {
        // The session and device ids travel as query parameters, as the panel's own proxy sends them.
        string ret = address;
        string[] names = { "UISessionId", "DeviceId" };
        OsaHeader[] ids = { OsaHeader.UISessionId, OsaHeader.DeviceId };
        for (int i = 0; i < ids.Length; i++)
        {
            string value = headers[(int)ids[i]];
            if (!String.IsNullOrEmpty(value) && ret.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                ret += ((ret.IndexOf('?') < 0) ? "?" : "&") + names[i] + "=" + value;
            }
        }

        return ret;
    }

    private static void AddOsaHeaders(HttpWebRequest request)
    {
        for (int i = 0; i < headers.Length; i++)
        {
            string name = HeaderName((OsaHeader)i);
            if (name != null && !String.IsNullOrEmpty(headers[i]))
            {
                request.Headers[name] = headers[i];
            }
        }
    }

    private static string HeaderName(OsaHeader header)
    {
        switch (header)
        {
            case OsaHeader.Charset: return "Accept-Charset";
            case OsaHeader.Language: return "Accept-Language";
            case OsaHeader.XBCColor: return "X-BC-Color";
            case OsaHeader.XBCResolution: return "X-BC-Resolution";
            case OsaHeader.XWSPort: return "X-WS-Port";
            case OsaHeader.XWAPort: return "X-WA-Port";
            case OsaHeader.XOSAVersion: return "X-OSA-Version";
            case OsaHeader.XMachineId: return "X-MachineId";
            case OsaHeader.XPanelSize: return "X-Panel-Size";
            default: return null;
        }
    }

    private static IWebProxy CreateProxy()
    {
        List<string> bypass = new List<string>();
        foreach (string host in (noProxy ?? String.Empty).Split(new char[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            bypass.Add(Regex.Escape(host).Replace("\\*", ".*"));
        }

        WebProxy proxy = new WebProxy("http://" + proxyHost + ":" + proxyHttpPort, false, bypass.ToArray());
        if (!String.IsNullOrEmpty(proxyUser))
        {
            proxy.Credentials = new NetworkCredential(proxyUser, proxyPwd);
        }

        return proxy;
    }
    #endregion

    #region State
    public static int GetReadyState()
    {
        lock (sync)
        {
            return readyState;
        }
    }

    public static sbyte* GetUrl()
    {
        lock (sync)
        {
            return Keep(ref urlBuffer, url);
        }
    }

    public static int GetStream(sbyte* buffer, int size)
    {
        lock (sync)
        {
            if (stream == null)
            {
                return 0;
            }

            if (buffer == null)
            {
                return stream.Length;
            }

            int n = Math.Min(size, stream.Length);
            Marshal.Copy(stream, 0, (IntPtr)buffer, n);
            if (n < size)
            {
                buffer[n] = 0;
            }

            return n;
        }
    }

    public static int GetStatusCode()
    {
        lock (sync)
        {
            return statusCode;
        }
    }

    public static int GetHttpErrorCode()
    {
        lock (sync)
        {
            return httpErrorCode;
        }
    }

    public static sbyte* GetOsaHeader(OsaHeader header)
    {
        lock (sync)
        {
            return Keep(ref headerBuffers[(int)header], headers[(int)header]);
        }
    }

    public static void SetOsaHeader(OsaHeader header, string value)
    {
        lock (sync)
        {
            headers[(int)header] = value;
        }
    }

    public static sbyte* GetUserAgent()
    {
        return Keep(ref userAgentBuffer, UserAgent);
    }

    private static sbyte* Keep(ref IntPtr slot, string value)
    {
        if (slot != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(slot);
        }

        slot = Marshal.StringToHGlobalAnsi(value ?? String.Empty);
        return (sbyte*)slot;
    }
    #endregion

    #region Settings
    public static void GetProxySettings(bool use)
    {
        useProxy = use;
    }

    public static void SetProxy(string host, int httpPort, int httpsPort, string bypass, string user, string pwd)
    {
        lock (sync)
        {
            proxyHost = host;
            proxyHttpPort = httpPort;
            proxyHttpsPort = httpsPort;
            noProxy = bypass;
            proxyUser = user;
            proxyPwd = pwd;
        }
    }

    public static void SetHttpAuthUsrName(string user)
    {
        authUser = user;
    }

    public static void SetHttpAuthUsrPwd(string pwd)
    {
        authPwd = pwd;
    }

    public static void SetMaxStreams(int count)
    {
        maxStreams = count;
    }

    public static bool GetVisualFocus()
    {
        return visualFocus;
    }

    public static void SetVisualFocus(bool focus)
    {
        visualFocus = focus;
    }

    public static void SetJsDialogMaxMinSize(int x, int y)
    {
        dialogMaxX = x;
        dialogMaxY = y;
    }

    public static void SetJsDialogPosition(int x, int y)
    {
        dialogX = x;
        dialogY = y;
    }

    public static void SetJsPromptDlgResult(int result)
    {
        promptResult = result;
    }

    public static void SetJsPromptMessage(string message)
    {
        promptMessage = message;
    }

    public static void SetJsConfirmDlgResult(int result)
    {
        confirmResult = result;
    }

    public static void SetHttpAuthCheckBoxResult(int result)
    {
        authCheckBoxResult = result;
    }

    public static void SetHttpAuthResult(int result)
    {
        authResult = result;
    }
    #endregion

    #region Input
    public static void EnableMouse(bool enable)
    {
        mouseEnabled = enable;
    }

    /// <summary>
    /// No page is laid out, so there is nothing under the pointer to act on.
    /// </summary>
    public static void OnMouseEvent(int x, int y, int button, int flags)
    {
    }

    public static void OnKeyDown(int keyData, uint keyValue, uint msg)
    {
    }

    /// <summary>
    /// Returns false: no page is laid out, so nothing scrolls.
    /// </summary>
    public static bool SendScrollEvents(int lParam, int wParam)
    {
        return false;
    }
    #endregion

    #region Script
    public static void SubscribeToJsEvent(JavascriptEvent jsEvent, JsEventCallback callback)
    {
        lock (sync)
        {
            jsEvents[jsEvent] = callback;
        }
    }

    public static void SubscribeToJsDispEvent(JavascriptDlgEvent dlgEvent, JsDispEventCallback callback)
    {
        lock (sync)
        {
            jsDispEvents[dlgEvent] = callback;
        }
    }

    // The callbacks an engine running script would call; each hands the event to the live browser.
    public static void OnJsTrace(sbyte* name, sbyte* value, int start, int length) { Raise(JavascriptEvent.OnStatementTrace, name, value, start, length); }
    public static void OnJsSource(sbyte* name, sbyte* value, int start, int length) { Raise(JavascriptEvent.OnSource, name, value, start, length); }
    public static void OnJsAssignVars(sbyte* name, sbyte* value, int start, int length) { Raise(JavascriptEvent.OnAssignVariables, name, value, start, length); }
    public static void OnJsFunctionCall(sbyte* name, sbyte* value, int start, int length) { Raise(JavascriptEvent.OnFunctionCall, name, value, start, length); }
    public static void OnJsVariableAssignment(sbyte* name, sbyte* value, int start, int length) { Raise(JavascriptEvent.OnVarAssignment, name, value, start, length); }
    public static void OnJsFunctionRet(sbyte* name, sbyte* value, int start, int length) { Raise(JavascriptEvent.OnFunctionRet, name, value, start, length); }
    public static void OnJsBreakpoint(sbyte* name, sbyte* value, int start, int length) { Raise(JavascriptEvent.OnBreakpoint, name, value, start, length); }
    public static void OnJsClearHighlight(sbyte* name, sbyte* value, int start, int length) { Raise(JavascriptEvent.OnClearHighlight, name, value, start, length); }
    public static void OnJsError(sbyte* name, sbyte* value, int start, int length) { Raise(JavascriptEvent.OnError, name, value, start, length); }
    public static void OnJsNavigationError(sbyte* name, sbyte* value, int start, int length) { Raise(JavascriptEvent.OnNavigationError, name, value, start, length); }

    public static void OnJsDispShowAlert(sbyte* message) { if (NFBrowser.theBrowser != null) NFBrowser.theBrowser.OnJsDispShowAlert(message); }
    public static void OnJsDispShowPrompt(sbyte* message) { if (NFBrowser.theBrowser != null) NFBrowser.theBrowser.OnJsDispShowPrompt(message); }
    public static void OnJsDispShowConfirm(sbyte* message) { if (NFBrowser.theBrowser != null) NFBrowser.theBrowser.OnJsDispConfirm(message); }
    public static void OnJsDispAuthentication(sbyte* message) { if (NFBrowser.theBrowser != null) NFBrowser.theBrowser.OnJsDispAuthentication(); }

    private static void Raise(JavascriptEvent jsEvent, sbyte* name, sbyte* value, int start, int length)
    {
        if (NFBrowser.theBrowser != null)
        {
            JavascriptEventArgs e = new JavascriptEventArgs();
            e.Name = new String(name);
            e.Value = new String(value);
            e.Start = start;
            e.Length = length;
            NFBrowser.theBrowser.OnJsEvent(jsEvent, e);
        }
    }
    #endregion

    #region Memory
    public static void* malloc(uint size)
    {
        return (void*)Marshal.AllocHGlobal((int)size);
    }

    public static void free(void* block)
    {
        Marshal.FreeHGlobal((IntPtr)block);
    }
    #endregion
}
