using System;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace NFWrapper
{
	/// <summary>
	/// The half of NFBrowser that starts the engine, navigates, polls the engine's state and hands
	/// settings to it.
	/// </summary>
	public partial class NFBrowser
	{
		protected string strOsaApptype;
		protected WebBrowserReadyState lastReadyState;

    /// <summary>
    /// Resets the polled state and subscribes to the engine's script and dialog events. Runs on
    /// construction and again on ReloadBrowser, after the engine was cleaned up.
    /// </summary>
    protected void InitializeNFBrowser()
    {
      lastReadyState = WebBrowserReadyState.Uninitialized;
      SubscribeToJsEvents();
      SubscribeToJsDispEvents();
    }

    /// <summary>
    /// Polls the engine every tick. Only the live browser polls: the static timer keeps an
    /// instance's handler until that instance is disposed. Navigated is raised once the page starts to arrive,
    /// DocumentCompleted when it is complete.
    /// </summary>
    private void TimerProc(object sender, EventArgs e)
    {
      if (this != theBrowser)
        return;

      WebBrowserReadyState state = this.ReadyState;
      if (state == lastReadyState)
        return;

      WebBrowserReadyState previous = lastReadyState;
      lastReadyState = state;
      // Before the first Navigate there is no URL to report.
      if (String.IsNullOrEmpty(navigatingURL))
        return;

      if ((previous < WebBrowserReadyState.Interactive) && (state >= WebBrowserReadyState.Interactive))
        OnNavigated();
      if (WebBrowserReadyState.Complete == state)
      {
        OnDocumentCompleted();
        Invalidate();
      }
    }

    /// <summary>
    /// The engine draws no page here: the control shows the loaded page's text.
    /// </summary>
    private void NFBrowser_Paint(object sender, PaintEventArgs e)
    {
      e.Graphics.Clear(BackColor);
      byte[] content = (WebBrowserReadyState.Complete == ReadyState) ? Content : null;
      if (null == content)
        return;

      // Content ends with one terminating zero byte.
      string text = Encoding.UTF8.GetString(content, 0, content.Length - 1);
      text = Regex.Replace(text, @"<(script|style)[^>]*>.*?</\1\s*>|<[^>]*>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
      text = WebUtility.HtmlDecode(Regex.Replace(text, @"\s+", " ").Trim());
      TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
    }

    /// <summary>
    /// Raises Navigating, then hands the URL to the engine. TargetURL must be absolute, because
    /// OnNavigated and OnDocumentCompleted turn it into a Uri.
    /// </summary>
    /// <returns>False when a Navigating handler cancels or the engine does not take the URL.</returns>
    public bool Navigate(string TargetURL)
    {
      WebBrowserNavigatingEventArgs wbne = new WebBrowserNavigatingEventArgs(new Uri(TargetURL), String.Empty);
      raise_evtNavigating(this, wbne);
      if (wbne.Cancel)
        return false;

      bool ret = Module.Navigate(TargetURL);
      if (ret)
      {
        navigatingURL = TargetURL;
        lastReadyState = this.ReadyState;
      }
      Debug.WriteLine("NFBrowser.Navigate " + TargetURL + " " + ret);

      return ret;
    }

    /// <summary>
    /// Hands the proxy to the engine; GetProxySettingsValue switches its use on and off.
    /// </summary>
    public void SetProxy(string host, int httpPort, int httpsPort, string noProxy, string user, string pwd)
    {
      strProxyAddr = host;
      nProxyPort = httpPort;
      noProxyIPs = noProxy;
      Module.SetProxy(host, httpPort, httpsPort, noProxy, user, pwd);
    }

    public string OsaApptype
    {
      get
      {
        return strOsaApptype;
      }
      set
      {
        strOsaApptype = value;
      }
    }

    public string HttpAuthUsrName
    {
      set
      {
        Module.SetHttpAuthUsrName(value);
      }
    }

    public string HttpAuthUsrPwd
    {
      set
      {
        Module.SetHttpAuthUsrPwd(value);
      }
    }

    /// <summary>
    /// Raises the event the engine reported for a running script.
    /// </summary>
    internal void OnJsEvent(JavascriptEvent jsEvent, JavascriptEventArgs e)
    {
      switch (jsEvent)
      {
        case JavascriptEvent.OnStatementTrace:
          raise_evtJsTrace(this, e);
          break;
        case JavascriptEvent.OnSource:
          raise_evtJsSource(this, e);
          break;
        case JavascriptEvent.OnAssignVariables:
        case JavascriptEvent.OnVarAssignment:
          raise_evtJsAssignVars(this, e);
          break;
        case JavascriptEvent.OnFunctionCall:
          raise_evtJsFunctionCall(this, e);
          break;
        case JavascriptEvent.OnFunctionRet:
          raise_evtJsFunctionRet(this, e);
          break;
        case JavascriptEvent.OnBreakpoint:
          OnJsBreakpoint();
          break;
        case JavascriptEvent.OnClearHighlight:
          OnJsClearHighlight();
          break;
        default:
          Debug.WriteLine("NFBrowser script " + jsEvent + ": " + e.Value);
          break;
      }
    }
	}
}
