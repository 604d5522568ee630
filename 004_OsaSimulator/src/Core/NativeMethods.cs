using System.Runtime.InteropServices;

namespace OsaSimulator.Core
{
    /// <summary>
    /// Declarations for the Windows networking API used to connect to and disconnect from network
    /// shares; both calls return zero on success and a Win32 error code otherwise.
    /// </summary>
    internal static class NativeMethods
    {
        #region Windows native method for accessing network communications

        [DllImport("mpr.dll")]
        internal static extern uint WNetAddConnection2A(ref NETRESOURCE lpNetResource,
            string lpPassword, string lpUserName, int dwFlags);

        [DllImport("mpr.dll")]
        internal static extern uint WNetCancelConnection2A(string lpName, int dwFlag, bool fForce);

        #endregion Windows native method for accessing network communications
    };

    /// <summary>
    /// The Win32 NETRESOURCEA structure that WNetAddConnection2A reads: scope, type, display type
    /// and usage, then the local name, remote name, comment and provider as ANSI strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct NETRESOURCE
    {
        public uint dwScope;
        public uint dwType;
        public uint dwDisplayType;
        public uint dwUsage;
        public string lpLocalName;
        public string lpRemoteName;
        public string lpComment;
        public string lpProvider;
    }
}
