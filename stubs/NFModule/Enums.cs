// Stand-in for the enums of the native embedded browser engine that NFWrapper wraps; the engine
// itself is not available on this machine. Members are those NFBrowser.cs uses.

/// <summary>
/// Script events a subscriber can ask the engine to report.
/// </summary>
public enum JavascriptEvent
{
    OnStatementTrace,
    OnSource,
    OnAssignVariables,
    OnFunctionCall,
    OnVarAssignment,
    OnFunctionRet,
    OnBreakpoint,
    OnClearHighlight,
    OnError,
    OnNavigationError
}

/// <summary>
/// Script dialogs and the HTTP authentication request the engine hands to its host.
/// </summary>
public enum JavascriptDlgEvent
{
    ShowAlert,
    ShowPrompt,
    ShowConfirm,
    Authentication
}

/// <summary>
/// The request headers the engine adds to every page request.
/// </summary>
public enum OsaHeader
{
    Charset,
    Language,
    DeviceId,
    UISessionId,
    XBCColor,
    XBCResolution,
    XWSPort,
    XWAPort,
    XOSAVersion,
    XMachineId,
    XPanelSize
}

/// <summary>
/// Callback for script events: name, value, and the start and length of the source span.
/// </summary>
public unsafe delegate void JsEventCallback(sbyte* name, sbyte* value, int start, int length);

/// <summary>
/// Callback for script dialogs: the dialog text, or null for authentication.
/// </summary>
public unsafe delegate void JsDispEventCallback(sbyte* message);
