using System.Windows.Forms;

using OSARemotableTypes;

using OsaSimulator;
using OsaSimulator.Core;
using OsaSimulator.UI;

namespace OsaSimulator.UI
{
    // ---------------------------------------------------------------
    /// <summary>
    /// HTTP status.
    /// </summary>
    public enum HttpStatus
    {
        /// <summary>
        /// Zero is kept for Invalid so an unset status never reads as a real response.
        /// </summary>
        Invalid = 0,
        Continue,
        /// <summary>
        /// The following values are numbered in declaration order, so reordering them changes their
        /// stored numbers.
        /// </summary>
        Ok,
        Redirect,
        Unavailable,
        ServerError
    }
    // ---------------------
    /// <summary>
    /// Power on callback function delegate.
    /// </summary>
    public delegate void PowerOn();

    /// <summary>
    /// Panel key pressed callback function delegate.
    /// </summary>
    /// <param name="key">The KEY type.</param>
    public delegate void HKeyPressed
        (OSARemotableTypes.E_MFP_KEY_ID_TYPE key);
    // ---------------------------------------------------------------
}
