using OSARemotableTypes;
using System;
namespace Logging
{
    /// <summary>
    /// SoapLogger Interface
    /// </summary>
    public static class SoapLoggerInterface
    {
        internal static IOsaSimulatorWS OsaSimulatorWS = null;

        /// <summary>
        /// Passes a reference to the Simulator WS object
        /// </summary>
        /// <param name="stub">The Simulator WS object</param>
        /// <returns>true if successful</returns>
        public static bool SimulatorWSStub(IOsaSimulatorWS stub)
        {
            // Replaces any existing proxy with the stub; false is returned only when there is
            // neither a proxy nor a stub.
            if (null != OsaSimulatorWS || null != stub)
            {
                OsaSimulatorWS = stub;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Initializes SimulatorWS interface with default value
        /// </summary>
        /// <returns>true if successful</returns>
        internal static bool InitializeWS()
        {
            //Port Number
            var portNumber = "32109";
            // Default .NET Remoting TCP endpoint on the local machine, used by the parameterless
            // overload.
            var path       = "tcp://localhost:" + portNumber + "/SimulatorWSInterop";
            return InitializeWS(path);
        }

        /// <summary>
        /// Initializes SimulatorWS interface with value specified
        /// </summary>
        /// <param name="path">Path to SimulatorWS connection</param>
        /// <returns>true if successful, false if can't initialize</returns>
        public static bool InitializeWS(string path)
        {
            if (null == OsaSimulatorWS)
            {
                // Activator.GetObject only builds a transparent proxy without contacting the
                // server, so true does not mean the service is reachable; the first remote call
                // reveals that.
                OsaSimulatorWS = (IOsaSimulatorWS)Activator.GetObject(typeof(IOsaSimulatorWS), path);
                return true;
            }
            return false;
        }
    }
}
