/*
 * Opens and closes a connection to a remote disk share under given credentials through the Windows
 * WNet connection calls. openSMBsession maps the folder path with a user name and password and
 * reports success, and closeSMBsession drops the connection to that same path.
 */
using System.Web.Services.Protocols;
using OsaSimulator.UI;
using OsaSimulator.Utility;
using OSARemotableTypes;

namespace OsaSimulator.Core
{
    /// <summary>
    /// Helper class to impersonate a new user
    /// </summary>

    internal class ImpersonateOSAUser
    {
        // Fields
        internal const int RESOURCETYPE_DISK = 0x1;

        // Methods
        public bool openSMBsession(string userName, string password, string folderpath)
        {
            NETRESOURCE lpNetResource = new NETRESOURCE();
            lpNetResource.dwType = RESOURCETYPE_DISK;
            lpNetResource.lpLocalName = "";
            lpNetResource.lpRemoteName = folderpath;
            lpNetResource.lpProvider = null;
            bool connected = false;
            // A null password skips the native call and returns false, and any nonzero result from
            // the call also leaves connected false.
            if ((password != null) && (NativeMethods.WNetAddConnection2A(ref lpNetResource, password, userName, 0) == 0))
            {
                connected = true;
            }
            return connected;
        }

        public void closeSMBsession(string folderpath)
        {
            NativeMethods.WNetCancelConnection2A(folderpath, 0, false);
        }
    }
}
