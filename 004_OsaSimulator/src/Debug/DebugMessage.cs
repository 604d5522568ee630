using System.Windows.Forms;

using OsaSimulator.Debug;
using OsaSimulator.UI;

namespace OsaSimulator.Debug
{
    // ---------------------------------------------------------------
    /// <summary>
    /// Debug message: From MessageEndpoint to MessageType.
    /// </summary>
    public enum MessageEndpoint
    {
        /// <summary>
        /// Sender and receiver of a debug message are both described with these values.
        /// </summary>
        App,
        EA,
        MFP
    }

    /// <summary>
    /// Debug message type.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// UI and WS separate panel traffic from web service traffic in the debug message log.
        /// </summary>
        UI,
        WS
    }
    // ------------------------
    /// <summary>
    /// The strMethodDelegate delegate.
    /// </summary>
    /// <param name="title">The 'string' of title.</param>
    /// <param name="s">The 'string' of message.</param>
    public delegate void strMethodDelegate(string title, string s);
}
// ---------------------------------------------------------------
