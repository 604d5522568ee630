/*
 * Hosts a native browser engine inside a Windows Forms UserControl: the static Module class does
 * the engine work, and this control forwards input, settings and lifecycle calls to it. Only one
 * instance can live at a time, because SetGlobal claims the static theBrowser slot during
 * construction and ShutdownBrowser frees it on Dispose. Once the window handle exists,
 * OnCreateControl passes it to Module.Create and boots the engine, and the BrowserRunning flag
 * then gates mouse, key and stop calls. Public On methods turn engine notifications into the
 * control's events through raise_ helpers, while many properties read or write values held by
 * Module.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace NFWrapper
{
	public partial class NFBrowser : System.Windows.Forms.UserControl
	{
		private static System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
		
		/// <summary>
		/// The one live control. SetGlobal fills it only when it is null, and ShutdownBrowser sets
		/// it back to null, so a second NFBrowser can only be constructed after the first has been
		/// disposed.
		/// </summary>
		public static NFBrowser theBrowser = null;
		/// <summary>
		/// True between BootApplication or StartBrowser and StopBrowser. The mouse and key
		/// handlers, Stop and StopBrowser do nothing while it is false, and BootApplication and
		/// StartBrowser do nothing while it is true.
		/// </summary>
		protected bool BrowserRunning;
		/// <summary>
		/// Cleared by DisableMouse and set by EnableMouse; the mouse handlers forward clicks only
		/// while both this flag and BrowserRunning are true.
		/// </summary>
		protected bool MouseEnabled;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		protected bool bBreakByName;
		protected bool bBreakByError;
		protected string strBreakName;
		protected string strDataFolder;
		/// <summary>
		/// Reset to 0 each time SubscribeToJsEvents runs; otherwise it changes only through
		/// JsButtonClicked.
		/// </summary>
		protected int nButonClicked;
		protected bool bEnableJsDebug;
		protected string strProxyAddr;
		protected int nProxyPort;
		protected string noProxyIPs;
		/// <summary>
		/// Set from the int constructor argument or the OsaVersion property; the parameterless
		/// constructor leaves it at 0.
		/// </summary>
		protected int nOsaVersion;
		protected string strPromptMessage;
    /// <summary>
    /// The control's window handle, copied in OnCreateControl; it stays IntPtr.Zero until the
    /// handle has been created.
    /// </summary>
    public IntPtr hWnd;

    public NFBrowser(int OsaVersion)
    {
      // Assigned before anything else, so the value is already in place when InitializeNFBrowser
      // runs at the end of this constructor.
      this.OsaVersion = OsaVersion;
      try
      {
        // SetGlobal fails when another NFBrowser is still registered; the NotSupportedException
        // then reaches the catch below, which disposes only the base part of this instance.
        if (SetGlobal())
        {
          InitializeComponent();	
          BrowserRunning = false;
        }
        else
          throw new NotSupportedException();

        bEnableJsDebug=false;
        navigatingURL=String.Empty;
        // myTimer is static and shared by every instance. Each construction adds a TimerProc
        // handler, which ShutdownBrowser removes again; it ticks every 100 ms on the UI thread.
        myTimer.Tick += new EventHandler(TimerProc); 
        myTimer.Interval = 100;
        myTimer.Enabled = true;
        myTimer.Start();
        strDataFolder = null;
        MouseEnabled = true;
        InitializeNFBrowser();

      } catch(Exception)
      {
        // The partly initialised control is disposed before the exception reaches the caller. When
        // this control claimed the global slot, the Dispose(true) override runs, so ShutdownBrowser also runs.
        if (theBrowser == this)
          this.Dispose(true);
        else
          base.Dispose(true);
        throw;
      }
    }

    public NFBrowser()
    {
      try
      {
        // Same sequence as the other constructor, except that OsaVersion is not set and keeps its
        // default of 0.
        if (SetGlobal())
        {
          InitializeComponent();
          BrowserRunning = false;
        }
        else
          throw new NotSupportedException();

        bEnableJsDebug = false;
        navigatingURL = String.Empty;
        myTimer.Tick += new EventHandler(TimerProc);
        myTimer.Interval = 100;
        myTimer.Enabled = true;
        myTimer.Start();
        strDataFolder = null;
        MouseEnabled = true;
        InitializeNFBrowser();

      }
      catch (Exception)
      {
        // A failed SetGlobal leaves theBrowser pointing at another live control, so this branch
        // calls the base Dispose directly; running the override would reach ShutdownBrowser, which
        // sets theBrowser to null and calls Module.CleanupApplication while that other control
        // still depends on them.
        if (theBrowser == this)
          this.Dispose(true);
        else
          base.Dispose(true);
        throw;
      }
    }

    /// <summary>
    /// Runs from Dispose(true). A new EventHandler over the same method and target compares equal
    /// to the one added in the constructor, so the -= removes it. theBrowser is cleared last, after
    /// the native side has been stopped and cleaned up, which then lets a new NFBrowser be
    /// constructed.
    /// </summary>
    private void ShutdownBrowser()
    {
        myTimer.Tick -= new EventHandler(TimerProc);
        if (components != null) 
			components.Dispose();

	    ReleaseBrowser();
	    theBrowser=null;
    }

    /// <summary>
    /// Shared by both Dispose paths: StopBrowser acts only while BrowserRunning is true, but
    /// Module.CleanupApplication is called every time.
    /// </summary>
    private void ReleaseBrowser()
    {
        StopBrowser();

	    Module.CleanupApplication();
    }

    #region Serverspecific methods
    /// <summary>
    /// Builds the event argument from navigatingURL, which must then hold an absolute URI string;
    /// with the empty string the constructors store, new Uri throws UriFormatException before any
    /// handler runs.
    /// </summary>
    public void OnNavigated()
		{
			WebBrowserNavigatedEventArgs wbne = null;

			Uri uri = null;

			uri = new Uri(navigatingURL);

			wbne = new WebBrowserNavigatedEventArgs(uri);

			raise_evtNavigated(this, wbne);
		}

    /// <summary>
    /// Same URL rule as OnNavigated: the argument is parsed from navigatingURL, not read back from
    /// Module.GetUrl as the Url property does.
    /// </summary>
    public void OnDocumentCompleted()
		{
			WebBrowserDocumentCompletedEventArgs wbne = null;

			Uri uri = null;

			uri = new Uri(navigatingURL);

			wbne = new WebBrowserDocumentCompletedEventArgs(uri);

			raise_evtDocumentCompleted(this, wbne);
		}

    /// <summary>
    /// Raised with a fresh empty EventArgs, so no details about the failure are passed on to
    /// handlers.
    /// </summary>
    public void OnOutOfMemoryError()
		{
			EventArgs e = null;

			e = new EventArgs();

			raise_evtOutOfMemory(this, e);
		}

    /// <summary>
    /// These two forward straight to the JavascriptClearHighlight and JavascriptBreakpoint events
    /// with empty arguments.
    /// </summary>
    public void OnJsClearHighlight()
    {
      raise_evtClearHighlight(this, new EventArgs());
    }
    public void OnJsBreakpoint()
    {
      raise_evtBreakpoint(this, new EventArgs());
    }

    /// <summary>
    /// message points to a zero-terminated 8-bit string; the String(sbyte*) constructor copies it
    /// into managed memory using the system's default ANSI code page, so handlers only ever see the
    /// copy in e.Message.
    /// </summary>
    public unsafe void OnJsDispShowAlert(SByte* message)
    {
      JSDialogEventArgs e = null;

      Debug.WriteLine("Inside OnJsDispShowAlert");

      e = new JSDialogEventArgs();

      e.Message = new String(message);

      raise_evtJSAlert(this, e);
    }

    /// <summary>
    /// Same conversion as OnJsDispShowAlert, raised through JSDispPrompt.
    /// </summary>
    public unsafe void OnJsDispShowPrompt(SByte* message)
    {
      JSDialogEventArgs e = null;

      e = new JSDialogEventArgs();

      e.Message = new String(message);

      raise_evtJSPrompt(this, e);
    }

    /// <summary>
    /// Raised with empty EventArgs, so handlers receive no request details from this call.
    /// </summary>
    public void OnJsDispAuthentication()
    {
      EventArgs e = null;

      e = new EventArgs();

      raise_evtJSAuthentication(this, e);
    }

    /// <summary>
    /// Same conversion as the alert and prompt callbacks, raised through JSDispConfirm.
    /// </summary>
    public unsafe void OnJsDispConfirm(SByte* message)
    {
      JSDialogEventArgs e = null;

      e = new JSDialogEventArgs();

      e.Message = new String(message);

      raise_evtJSConfirm(this, e);
    }

    #endregion

    #region Component Designer generated code
	/// <summary>
	/// Private backing delegates; the public events in the Event handlers region only add to and
	/// remove from these, and the raise_ methods invoke them.
	/// </summary>
	private event WebBrowserNavigatingEventHandler evtNavigating = null;
	private event WebBrowserNavigatedEventHandler evtNavigated = null;
	private event WebBrowserDocumentCompletedEventHandler evtDocumentCompleted = null;
	private event System.EventHandler evtOutOfMemory = null;

	private event JavascriptEventHandler evtJsSource = null;
	private event JavascriptEventHandler evtJsTrace = null;
	private event JavascriptEventHandler evtJsAssignVars = null;
	private event JavascriptEventHandler evtJsFunctionCall = null;
	private event JavascriptEventHandler evtJsFunctionRet = null;
	private event System.EventHandler evtClearHighlight = null;
	private event System.EventHandler evtBreakpoint = null;

	private event JSDialogEventHandler evtJSAlert = null;
	private event JSDialogEventHandler evtJSPrompt = null;
	private event System.EventHandler evtJSAuthentication = null;
	private event JSDialogEventHandler evtJSConfirm = null;

	/// <summary>
	/// Source for the Uri in OnNavigated and OnDocumentCompleted; both constructors reset it to an
	/// empty string.
	/// </summary>
	private string navigatingURL = null;

    /// <summary>
    /// Copies the delegate into a local before the null test, so a handler removed between the test
    /// and the call cannot leave a null delegate being invoked; every raise_ method below follows
    /// this pattern and runs handlers synchronously on the calling thread.
    /// </summary>
    protected void raise_evtNavigating(object sender, WebBrowserNavigatingEventArgs e)
    {
      WebBrowserNavigatingEventHandler handler = evtNavigating;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtNavigated(object sender, WebBrowserNavigatedEventArgs e)
    {
      WebBrowserNavigatedEventHandler handler = evtNavigated;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
    {
      WebBrowserDocumentCompletedEventHandler handler = evtDocumentCompleted;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtOutOfMemory(object sender, EventArgs e)
    {
      EventHandler handler = evtOutOfMemory;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtJsSource(object sender, JavascriptEventArgs e)
    {
      JavascriptEventHandler handler = evtJsSource;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtJsTrace(object sender, JavascriptEventArgs e)
    {
      JavascriptEventHandler handler = evtJsTrace;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtJsAssignVars(object sender, JavascriptEventArgs e)
    {
      JavascriptEventHandler handler = evtJsAssignVars;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtJsFunctionCall(object sender, JavascriptEventArgs e)
    {
      JavascriptEventHandler handler = evtJsFunctionCall;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtJsFunctionRet(object sender, JavascriptEventArgs e)
    {
      JavascriptEventHandler handler = evtJsFunctionRet;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtClearHighlight(object sender, EventArgs e)
    {
      EventHandler handler = evtClearHighlight;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtBreakpoint(object sender, EventArgs e)
    {
      EventHandler handler = evtBreakpoint;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtJSAlert(object sender, JSDialogEventArgs e)
    {
      JSDialogEventHandler handler = evtJSAlert;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtJSPrompt(object sender, JSDialogEventArgs e)
    {
      JSDialogEventHandler handler = evtJSPrompt;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtJSAuthentication(object sender, EventArgs e)
    {
      EventHandler handler = evtJSAuthentication;
      if (handler != null)
        handler(sender, e);
    }

    protected void raise_evtJSConfirm(object sender, JSDialogEventArgs e)
    {
      JSDialogEventHandler handler = evtJSConfirm;
      if (handler != null)
        handler(sender, e);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
		this.SuspendLayout();

		System.Drawing.SizeF s = new System.Drawing.SizeF();
		s.Width = 6;
		s.Height = 13;
		this.AutoScaleDimensions = s;
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Name = "NFBrowser";

		this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.NFBrowser_MouseDown);
		this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NFBrowser_KeyUp);
		this.Paint += new System.Windows.Forms.PaintEventHandler(this.NFBrowser_Paint);
		this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NFBrowser_MouseUp);
		this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NFBrowser_KeyDown);

		this.ResumeLayout(false);

	}

    #endregion

    #region Properties
    /// <summary>
    /// Hides Control.Size with a get-only version; code holding an NFBrowser reference cannot
    /// assign Size, though a Control reference still can. The mouse-up clamp reads it.
    /// </summary>
    public new virtual System.Drawing.Size Size
    {
      get
      {
        return base.Size;
      }
    }

    /// <summary>
    /// True for every ReadyState other than Complete, including values Module returns outside the
    /// enum's named members.
    /// </summary>
    public bool IsBusy
    {
      get
      {
        return (WebBrowserReadyState.Complete != this.ReadyState);
      }
    }

    public WebBrowserReadyState ReadyState
    {
      get
      {
		// The integer from Module is cast without a range check, so an unknown value comes back as
		// an unnamed enum value.
		WebBrowserReadyState readyState = (WebBrowserReadyState)Module.GetReadyState();

		return readyState;
      }
    }

    /// <summary>
    /// Returns null when Module gives no URL pointer or an empty string; otherwise the text is
    /// parsed with new Uri, which throws for anything that is not an absolute URI. Setting it is
    /// the same as calling Navigate(Uri).
    /// </summary>
    public unsafe Uri Url
    {
      get
      {
		String targetUrl = null;
		Uri uri = null;
		targetUrl = null;
		SByte* url = Module.GetUrl();
		uri = null;
		if(null != url)
		{
			targetUrl = new String(url);
			if(!String.IsNullOrEmpty(targetUrl))
			{
				uri = new Uri(targetUrl);
			}
		}

		return uri;
      }
      set
      {
        this.Navigate(value);
      }
    }

	/// <summary>
	/// Like the other OSA header getters below, the native pointer goes straight to the
	/// String(sbyte*) constructor, which reads up to the terminating zero using the default ANSI
	/// code page and returns a new managed copy on every read.
	/// </summary>
	public unsafe String Charset
	{
	  get
	  {
		String charset = null;
		charset = new String(Module.GetOsaHeader(OsaHeader.Charset));

				return charset;
	  }
	}

	public unsafe String Language
	{
	  get
	  {
		String language = null;
		language = new String(Module.GetOsaHeader(OsaHeader.Language));

		return language;
	  }
	  // The header setters hand the managed string to Module.SetOsaHeader; no local copy is kept,
	  // so the getter reads the value back from Module.
	  set
	  {
		Module.SetOsaHeader(OsaHeader.Language, value);
	  }
	}

	public unsafe String DeviceId
	{
	  get
	  {
		String deviceId = null;
		deviceId = new String(Module.GetOsaHeader(OsaHeader.DeviceId));

		return deviceId;
	  }
	  set
	  {
		Module.SetOsaHeader(OsaHeader.DeviceId, value);
	  }
	}

	public unsafe String UISessionId
	{
	  get
	  {
		String uiSessionId = null;
		uiSessionId = new String(Module.GetOsaHeader(OsaHeader.UISessionId));

		return uiSessionId;
	  }
	  set
	  {
		Module.SetOsaHeader(OsaHeader.UISessionId, value);
	  }
	}

	public unsafe String XBCColor
	{
	  get
	  {
		String xBCColor = null;
		xBCColor = new String(Module.GetOsaHeader(OsaHeader.XBCColor));

		Debug.WriteLine("Inside NFWrapper for value X_BC_COLOR ***********");
		Debug.WriteLine(xBCColor);

		return xBCColor;
	  }
	}

	public unsafe String XBCResolution
	{
	  get
	  {
		String xBCResolution = null;
		xBCResolution = new String(Module.GetOsaHeader(OsaHeader.XBCResolution));

		return xBCResolution;
	  }
	}

	public unsafe String XWSPort
	{
	  get
	  {
		String xWSPort = null;
		xWSPort = new String(Module.GetOsaHeader(OsaHeader.XWSPort));

		return xWSPort;
	  }
	  set
	  {
		Module.SetOsaHeader(OsaHeader.XWSPort, value);
	  }
	}

	public unsafe String XWAPort
	{
	  get
	  {
		String xWAPort = null;
		xWAPort = new String(Module.GetOsaHeader(OsaHeader.XWAPort));

		return xWAPort;
	  }
	  set
	  {
		Module.SetOsaHeader(OsaHeader.XWAPort, value);
	  }
	}

	public unsafe String XOSAVersion
	{
	  get
	  {
		String xOSAVersion = null;
		xOSAVersion = new String(Module.GetOsaHeader(OsaHeader.XOSAVersion));

		return xOSAVersion;
	  }
	}

	public unsafe String XMachineId
	{
	  get
	  {
		String xMachineId = null;
		xMachineId = new String(Module.GetOsaHeader(OsaHeader.XMachineId));

		return xMachineId;
	  }
	}

	public unsafe String XPanelSize
	{
        get
        {
            String xPanelSize = null;
            xPanelSize = new String(Module.GetOsaHeader(OsaHeader.XPanelSize));

            return xPanelSize;
        }
    }

    /// <summary>
    /// Read through its own Module call rather than GetOsaHeader, but converted the same way as the
    /// header properties.
    /// </summary>
    public unsafe String UserAgent
    {
      get
      {
		String userAgent = null;
		userAgent = new String(Module.GetUserAgent());

		return userAgent;
      }
    }

    /// <summary>
    /// Both directions go straight to Module; no local copy is kept, so the getter reflects
    /// whatever the engine reports.
    /// </summary>
    public bool DisplayKeyboardFocus
    {
      get
      {
        bool focus = Module.GetVisualFocus();

        return focus;
      }
      set
      {
        Module.SetVisualFocus(value);
      }
    }

    /// <summary>
    /// A first GetStream call with a null buffer returns the length; zero or a negative value
    /// yields null. Otherwise a native buffer of length+1 bytes is filled and length bytes are
    /// copied out, so the array is one element longer than the data: for a length of 5, ret has 6
    /// elements and ret[5] stays 0. The native buffer is freed before returning.
    /// </summary>
    public unsafe byte[] Content
    {
      get
      {
		int length;
		byte* stream;
		byte[] ret = null;
		length = Module.GetStream(null, 0);
		if(length <= 0)
		{
			return null;
		}
		stream = (byte*)Module.malloc(unchecked((uint)(length + 1)));
		Module.GetStream((sbyte*)stream, length + 1);
		ret = new byte[length + 1];
		for(int i = 0; i < length; i++)
		{
			ret.SetValue(*(stream + i), i);
		}

		Module.free(stream);
		return ret;
      }
    }

    public int StatusCode
    {
      get
      {
        int res = Module.GetStatusCode();

        return res;
      }
    }

    public int HttpErrorCode
    {
      get
      {
        int res = Module.GetHttpErrorCode();

        return res;
      }
    }

    /// <summary>
    /// Write-only: X and Y are passed to Module as two separate integers and nothing is kept for
    /// reading back; JSDialogPosition below works the same way.
    /// </summary>
    public Point JSDialogMaxMinSize
    {
      set
      {
        Module.SetJsDialogMaxMinSize(value.X, value.Y);
      }
    }

    public Point JSDialogPosition
    {
      set
      {
        Module.SetJsDialogPosition(value.X, value.Y);
      }
    }

    /// <summary>
    /// From DataFolder to OsaVersion the properties only store and return fields; none of them
    /// calls Module.
    /// </summary>
    public string DataFolder
    {
      get
      {
        return strDataFolder;
      }
      set
      {
        strDataFolder = value;
      }
    }

    public bool BreakByName
    {
      get
      {
        return bBreakByName;
      }
      set
      {
        bBreakByName = value;
      }
    }

    public bool BreakByError
    {
      get
      {
        return bBreakByError;
      }
      set
      {
        bBreakByError = value;
      }
    }

    public string JsBreakName
    {
      get
      {
        return strBreakName;
      }
      set
      {
        strBreakName = value;
      }
    }

    public int JsButtonClicked
    {
      get
      {
        return nButonClicked;
      }
      set
      {
        nButonClicked = value;
      }
    }

    public bool EnableJsDebug
    {
      get
      {
        return bEnableJsDebug;
      }
      set
      {
        bEnableJsDebug = value;
      }
    }

    public string ProxyAddress
    {
      get
      {
        return strProxyAddr;
      }
      set
      {
        strProxyAddr = value;
      }
    }

    public int ProxyPort
    {
      get
      {
        return nProxyPort;
      }
      set
      {
        nProxyPort = value;
      }
    }

    public string NoProxyIPs
    {
      get
      {
        return noProxyIPs;
      }
      set
      {
        noProxyIPs = value;
      }
    }

    public int OsaVersion
    {
      get
      {
        return nOsaVersion;
      }
      set
      {
        nOsaVersion = value;
      }
    }

    /// <summary>
    /// The dialog and authentication result setters below are write-only and forward the value to
    /// Module immediately.
    /// </summary>
    public int PropmtDlgResult
    {
      set
      {
        Module.SetJsPromptDlgResult(value);
      }
    }

    /// <summary>
    /// Unlike the plain field properties, the setter both keeps the text for the getter and passes
    /// it to Module.SetJsPromptMessage, so the getter returns the last value set here rather than
    /// anything Module holds.
    /// </summary>
    public string PromptMessage
    {
      get
      {
        return strPromptMessage;
      }
      set
      {
        strPromptMessage = value;
        Module.SetJsPromptMessage(value);
      }
    }

    public int ConfirmDlgResult
    {
      set
      {
        Module.SetJsConfirmDlgResult(value);
      }
    }

    public int HttpAuthCheckBoxResult
    {
      set
      {
        Module.SetHttpAuthCheckBoxResult(value);
      }
    }

    public int HttpAuthResult
    {
      set
      {
        Module.SetHttpAuthResult(value);
      }
    }

    public int MaxStreams
    {
      set
      {
        Module.SetMaxStreams(value);
      }
    }
    #endregion


    /// <summary>
    /// Returns nothing; the flag is passed to Module.GetProxySettings and any result stays with
    /// Module.
    /// </summary>
    public void GetProxySettingsValue([MarshalAs(UnmanagedType.U1)]bool bProxyVal)
    {
      Module.GetProxySettings(bProxyVal);
    }


    /// <summary>
    /// TargetUri must not be null, since ToString is called on it; the string overload does the
    /// work and its result is returned unchanged.
    /// </summary>
    public bool Navigate(Uri TargetUri)
    {
      bool ret = this.Navigate(TargetUri.ToString());
    
      return ret;
    }
 
    /// <summary>
    /// Asks Module to stop the current load asynchronously, but only while the engine is running;
    /// BrowserRunning is left unchanged.
    /// </summary>
    public void Stop()
    {
      if(BrowserRunning == true)
        Module.StopAsync();
    }

    /// <summary>
    /// Blocks the calling thread for 100 ms before stopping the worker threads, then marks the
    /// engine as not running, so the input handlers and Stop do nothing until StartBrowser or
    /// BootApplication runs.
    /// </summary>
    public void StopBrowser()
    {
      if(BrowserRunning == true)
      {
        // Issue a stop to all URLMON Moniker executing threads
        System.Threading.Thread.Sleep(100);
        Module.StopAsyncWorkerThreads();
        BrowserRunning = false;
      }
    }

    /// <summary>
    /// Uses ReAttachUrlMonMoniker instead of Module.BootApplication; both set BrowserRunning, so
    /// whichever runs first makes the other a no-op until StopBrowser clears the flag.
    /// </summary>
    public void StartBrowser()
    {
      if(BrowserRunning == false)
      {
        Module.ReAttachUrlMonMoniker();
        BrowserRunning = true;
      }
    }

    /// <summary>
    /// Cleanup runs even when the engine is not running; StopBrowser is reached only when
    /// BrowserRunning is true.
    /// </summary>
    public void ShutdownApplication()
    {
      if(BrowserRunning == true)
      {
        this.StopBrowser();
      }
      Module.CleanupApplication();
    }

    public void BootApplication()
    {
      if(BrowserRunning == false)
      {
        Module.BootApplication();
        BrowserRunning = true;
      }
    }

    /// <summary>
    /// The engine is shut down and cleaned up first, InitializeNFBrowser runs again, and only then
    /// is the existing window handle handed to Module.Create. Unlike OnCreateControl,
    /// BootApplication is not called here.
    /// </summary>
    public void ReloadBrowser ()
    {
      ShutdownApplication();
      InitializeNFBrowser();
      int hwnd = (int)this.Handle;
      Module.Create(hwnd);
    }

    /// <summary>
    /// Clears the local flag, which stops the mouse handlers from forwarding, and also tells Module
    /// to ignore the mouse; EnableMouse reverses both.
    /// </summary>
    public void DisableMouse()
    {
      this.MouseEnabled = false;
      Module.EnableMouse(false);
    }

    public void EnableMouse()
    {
      this.MouseEnabled = true;
      Module.EnableMouse(true);
    }

    /// <summary>
    /// The result of Module.SendScrollEvents is returned as is; lParam is passed first and wParam
    /// second.
    /// </summary>
    public bool SendKeyPressEvent (int lParam, int wParam)
    {
      bool res = Module.SendScrollEvents(lParam, wParam);

      return res; 
    }

    /// <summary>
    /// Sends a fixed pair through the same call as SendKeyPressEvent, in the same argument order,
    /// and discards the result.
    /// </summary>
    public void GoBack ()
    {
      Module.SendScrollEvents(0x00010001, 27);
    }
    #region Event handlers
    /// <summary>
    /// Event raised before a new page is navigated to.
    /// </summary>
    public event WebBrowserNavigatingEventHandler Navigating
	{
      add { evtNavigating += value; }
      remove { evtNavigating -= value; }
    }

    /// <summary>
    /// Event raised when a page has finished navigating to a new page
    /// </summary>
    public event WebBrowserNavigatedEventHandler Navigated
	{
      add { evtNavigated += value; }
      remove { evtNavigated -= value; }
    }

    /// <summary>
    /// Event raised when the control has finished loading a page.
    /// </summary>
    public event WebBrowserDocumentCompletedEventHandler DocumentCompleted
	{
      add { evtDocumentCompleted += value; }
      remove { evtDocumentCompleted -= value; }
    }

    /// <summary>
    /// Event raised when the control encounters an Out of Memory error.
    /// </summary>
    public event System.EventHandler OutOfMemory
	{
      add { evtOutOfMemory += value; }
      remove { evtOutOfMemory -= value; }
    }

    /// <summary>
    /// Event raised when an inline script element is loaded.
    /// </summary>
    public event JavascriptEventHandler JavascriptSource
    {
      add { evtJsSource += value; }
      remove { evtJsSource -= value; }
    }

    /// <summary>
    /// Event raised when a function call is traced.
    /// </summary>
    public event JavascriptEventHandler JavascriptTrace
    {
      add { evtJsTrace += value; }
      remove { evtJsTrace -= value; }
    }

    /// <summary>
    /// Event raised when a variable assignment occurs.
    /// </summary>
    public event JavascriptEventHandler JavascriptAssignVars
    {
      add { evtJsAssignVars += value; }
      remove { evtJsAssignVars -= value; }
    }

    /// <summary>
    /// Event raised when a function is called.
    /// </summary>
    public event JavascriptEventHandler JavascriptFunctionCall
    {
      add { evtJsFunctionCall += value; }
      remove { evtJsFunctionCall -= value; }
    }

    /// <summary>
    /// Event raised when a function call returns.
    /// </summary>
    public event JavascriptEventHandler JavascriptFunctionRet
    {
      add { evtJsFunctionRet += value; }
      remove { evtJsFunctionRet -= value; }
    }

    /// <summary>
    /// Event raised when to clear the current CaretHighLight.
    /// </summary>
    public event EventHandler JavascriptClearHighlight
    {
      add { evtClearHighlight += value; }
      remove { evtClearHighlight -= value; }
    }

    /// <summary>
    /// Event raised when breakpoint is hit.
    /// </summary>
    public event EventHandler JavascriptBreakpoint
    {
      add { evtBreakpoint += value; }
      remove { evtBreakpoint -= value; }
    }

    /// <summary>
    /// Event raised when script calls window.alert()
    /// </summary>
    public event JSDialogEventHandler JSDispAlert
    {
      add { evtJSAlert += value; }
      remove { evtJSAlert -= value; }
    }

    /// <summary>
    /// Event raised when script calls window.prompt()
    /// </summary>
    public event JSDialogEventHandler JSDispPrompt
    {
      add { evtJSPrompt += value; }
      remove { evtJSPrompt -= value; }
    }

    /// <summary>
    /// Event raised when a HTTP Auth required event is received
    /// </summary>
    public event EventHandler JSDispAuthentication
    {
      add { evtJSAuthentication += value; }
      remove { evtJSAuthentication -= value; }
    }

    /// <summary>
    /// Event raised when script calls window.confirm()
    /// </summary>
    public event JSDialogEventHandler JSDispConfirm
    {
      add { evtJSConfirm += value; }
      remove { evtJSConfirm -= value; }
    }

    #endregion

    /// <summary>
    /// Claims the static theBrowser slot for this instance only when it is empty; a false result
    /// makes both constructors throw NotSupportedException.
    /// </summary>
    protected bool SetGlobal()
    {
      if(null != theBrowser)
	    {
	      return false;
      }

      theBrowser = this;
      return true;
    }

    /// <summary>
    /// Registers one Module callback per JavaScript event kind with the native engine.
    /// nButonClicked is reset to 0 between the trace-style events and the two error events.
    /// </summary>
    protected unsafe void SubscribeToJsEvents()
    {
		Module.SubscribeToJsEvent(JavascriptEvent.OnStatementTrace, Module.OnJsTrace);
		Module.SubscribeToJsEvent(JavascriptEvent.OnSource, Module.OnJsSource);
		Module.SubscribeToJsEvent(JavascriptEvent.OnAssignVariables, Module.OnJsAssignVars);
		Module.SubscribeToJsEvent(JavascriptEvent.OnFunctionCall, Module.OnJsFunctionCall);
		Module.SubscribeToJsEvent(JavascriptEvent.OnVarAssignment, Module.OnJsVariableAssignment);
		Module.SubscribeToJsEvent(JavascriptEvent.OnFunctionRet, Module.OnJsFunctionRet);
		Module.SubscribeToJsEvent(JavascriptEvent.OnBreakpoint, Module.OnJsBreakpoint);
		Module.SubscribeToJsEvent(JavascriptEvent.OnClearHighlight, Module.OnJsClearHighlight);

		nButonClicked=0;

		Module.SubscribeToJsEvent(JavascriptEvent.OnError, Module.OnJsError);
		Module.SubscribeToJsEvent(JavascriptEvent.OnNavigationError, Module.OnJsNavigationError);
    }

    /// <summary>
    /// Registers the Module callbacks for the four script dialog kinds: alert, prompt, confirm and
    /// authentication.
    /// </summary>
    protected unsafe void SubscribeToJsDispEvents()
    {
		Module.SubscribeToJsDispEvent(JavascriptDlgEvent.ShowAlert, Module.OnJsDispShowAlert);
		Module.SubscribeToJsDispEvent(JavascriptDlgEvent.ShowPrompt, Module.OnJsDispShowPrompt);
		Module.SubscribeToJsDispEvent(JavascriptDlgEvent.ShowConfirm, Module.OnJsDispShowConfirm);
		Module.SubscribeToJsDispEvent(JavascriptDlgEvent.Authentication, Module.OnJsDispAuthentication);
	}

    // Called when the control is created
    protected override unsafe void OnCreateControl()
    {
		// Reading Handle creates the window if it does not exist yet. The handle is kept in hWnd
		// and given to Module.Create before BootApplication starts the engine and sets
		// BrowserRunning, and base.OnCreateControl runs only after both.
		IntPtr HWnd = this.Handle;
		hWnd=HWnd;

		int hwnd = (int)this.Handle;
		Module.Create(hwnd);

		BootApplication();

		base.OnCreateControl();
    }

    /// <summary>
    /// Only left-button releases are forwarded. After a press inside the control Windows Forms
    /// keeps the mouse captured, so the release can report a point outside it; the point is
    /// clamped, so with a width of 320, X = 400 becomes 319 and X = -5 becomes 0, and Y is treated
    /// the same way against Height.
    /// </summary>
    private void NFBrowser_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if((true == BrowserRunning) && (true == MouseEnabled))
      {
        if (e.Button == MouseButtons.Left)
        {
          Point p = e.Location;
          if(p.X < 0)
            p.X = 0;
          else if (p.X >= Size.Width)
            p.X = Size.Width-1;

          if(p.Y < 0)
            p.Y = 0;
          else if(p.Y >= Size.Height)
            p.Y = Size.Height-1;

          int butUp = 4;
		  Module.OnMouseEvent(p.X, p.Y, butUp, 0);
        }
      }
    }

    /// <summary>
    /// Forwards left-button presses at the raw location, without the clamping MouseUp applies.
    /// </summary>
    private void NFBrowser_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if((true == BrowserRunning) && (true == MouseEnabled))
      {
        if (e.Button == MouseButtons.Left)
        {
          Point p = e.Location;
          p = e.Location;
          int butDown = 3;
		  Module.OnMouseEvent(p.X, p.Y, butDown, 0);
        }
      }
    }

    /// <summary>
    /// Both key handlers call Module.OnKeyDown and differ only in the third argument, 0x0100 here
    /// and 0x0101 in KeyUp, the Win32 WM_KEYDOWN and WM_KEYUP message values. KeyData includes
    /// modifier flags, while KeyValue is the plain key code; MouseEnabled does not affect keys.
    /// </summary>
    private void NFBrowser_KeyDown(object sender, KeyEventArgs e)
    {
      if(true == BrowserRunning)
      {
        Module.OnKeyDown((int)e.KeyData, (uint)e.KeyValue, 0x0100u);
      }
    }

    private void NFBrowser_KeyUp(object sender, KeyEventArgs e)
    {
      if(true == BrowserRunning)
      {
        Module.OnKeyDown((int)e.KeyData, (uint)e.KeyValue, 0x0101u);
      }
    }


    /// <summary>
    /// Dispose(true) runs the full ShutdownBrowser, detaching the timer handler, disposing
    /// components and clearing theBrowser; Dispose(false), the finalizer path, only releases the
    /// native side and leaves managed objects alone. In both, base.Dispose sits in finally so the
    /// control's own resources are released even if the native shutdown throws.
    /// </summary>
    protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool bDispose)
    {
      if(bDispose)
      {
        try
        {
          this.ShutdownBrowser();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
      {
        try
        {
          this.ReleaseBrowser();
        }
        finally
        {
          base.Dispose(false);
        }
      }
    }
  }
}
