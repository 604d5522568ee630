using System;
using System.Web.Services.Protocols;
using System.IO;
using System.Xml;
using System.Diagnostics;

namespace Logging
{
    /// <summary>
    /// Specified the logging parameters
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SoapLoggerAttribute : SoapExtensionAttribute
    {
        /// <summary>
        /// Configuration key passed to QueryConfig; its value, when non-empty, becomes the log file
        /// name handed to each SoapLogger instance.
        /// </summary>
        private const string WsLogLocation = "SimulatorConfig/WSLogLocation";

        private int _priority;
        private string _logFile;
        /// <summary>
        /// Initialize the logfile name 
        /// </summary>
        public SoapLoggerAttribute()
        {
            try
            {
                // Stays null in _logFile unless the query returns a non-empty string, so LogFile
                // may be null when the service is unreachable or the key is unset.
                var logFile = string.Empty;

                //Call InitializeWS for delayed initialization
                if (null == SoapLoggerInterface.OsaSimulatorWS)
                {
                    // Connects lazily because the attribute can be constructed before anything has
                    // supplied a stub; InitializeWS only creates a proxy and does not contact the
                    // service.
                    SoapLoggerInterface.InitializeWS();
                }

                if (null != SoapLoggerInterface.OsaSimulatorWS)
                {
                    // The first remote call happens here, so connection failures surface as
                    // exceptions from this line; remoting and socket failures are caught below with
                    // the other listed types, and any other type escapes the constructor.
                    logFile = SoapLoggerInterface.OsaSimulatorWS.QueryConfig(WsLogLocation);
                    if (!string.IsNullOrEmpty(logFile))
                    {
                        _logFile = logFile;
                    }
                }
            }
            catch (ArgumentNullException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (ArgumentException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (ObjectDisposedException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.Security.SecurityException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (IOException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (XmlException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.Xml.XPath.XPathException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.Runtime.Remoting.RemotingException e)
            {
                Trace.WriteLine(e.Message);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// The LogFile parameter
        /// </summary>
        public string LogFile
        {
            get { return _logFile; }
        }
        /// <summary>
        /// ExtensionType is the type of the SoapExtension the attribute is associated with
        /// </summary>
        public override Type ExtensionType
        {
            get { return typeof(SoapLogger); }
        }
        /// <summary>
        /// The priority of the SOAP extension
        /// </summary>
        public override int Priority
        {
            // Defaults to 0 unless set on the attribute; ASP.NET uses it to order this extension
            // relative to other SOAP extensions.
            get { return _priority; }
            set { _priority = value; }
        }
    }
}
