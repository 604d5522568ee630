/*
 * Implements the simulator side of IOsaSimulatorWS. It answers two configuration queries, writes
 * web-service traffic to a size-limited log file, and makes one local call through the HTTP proxy.
 * Both LogData overloads and LogHeaders write only for the name "WsLog". They share the static
 * wsLogFull flag, which stops all logging once a write would pass the configured size. Writes are
 * serialized by the named mutex, which AcquireMutex opens under the same OS-dependent name the
 * static field creates it with. LogHeaders merges the static ResponseHeaders with parsed header
 * lines and hands the built response head to the byte overload of LogData.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using OsaSimulator.AppWS;
using OsaSimulator.Core;
using OsaSimulator.UI;
using OSARemotableTypes;

namespace OsaSimulator.WS
{
    /// <summary>
    /// class SimulatorWSStub
    /// </summary>
    public class SimulatorWSStub : IOsaSimulatorWS
    {
        /// <summary>
        /// Set by the first write that would overflow the log. From then on every LogData call
        /// skips writing until the WSLogFull setter clears it.
        /// </summary>
        private static bool wsLogFull = false;
        public static bool WSLogFull
        {
            get
            {
                return SimulatorWSStub.wsLogFull;
            }
            set
            {
                SimulatorWSStub.wsLogFull = value;
            }
        }

        /// <summary>
        /// Static and shared by all instances, so its entries appear in every response head that
        /// LogHeaders logs.
        /// </summary>
        private static NameValueCollection responseHeader = new NameValueCollection();
        public static NameValueCollection ResponseHeaders
        {
            get
            {
                return responseHeader;
            }
        }
        private static string wsdlGeneric = "1.0.0.22";
        /// <summary>
        /// Method QueryConfig
        /// </summary>
        public string QueryConfig(string name)
        {
            // Names other than the two cases return an empty string. The enabled flag comes back
            // as "true" or "false".
            string config = String.Empty;
            switch (name)
            {
                case "SimulatorConfig/WSLogLocation":
                    config = Device.SimulatorConfig.WSLogLocation;
                    break;
                case "SimulatorConfig/WSLogEnabled":
                    bool enabled = Device.SimulatorConfig.WSLogEnabled;
                    config = enabled.ToString(CultureInfo.InvariantCulture);
                    config = config.ToLowerInvariant();
                    break;
            }
            return config;
        }
        
        public void MakeDummyWebserviceCall()
        { 
            WSHttpProxy.Start();
            MFPCoreWS ws = new MFPCoreWS();
            ws.Url = "http://127.0.0.1/MfpWebServices/MFPCoreWS.asmx";
            ws.Url = "http://127.0.0.1:22234/" + ws.Url.Replace("://", "/");
            ws.Timeout = 60000;
            ARG_SETTABLE_TYPE reqInfo = new ARG_SETTABLE_TYPE();
            reqInfo.Item = E_MFP_JOB_TYPE.COPY;
            Device.DummyWebServiceCall = true;
            // The static build string is passed by ref, so the call can overwrite the value later
            // dummy calls send.
            ws.GetJobSettableElements(reqInfo, ref wsdlGeneric);
            Device.DummyWebServiceCall = false;
            // The proxy is stopped on a thread-pool thread, so this method returns without waiting
            // for the stop.
            ThreadPool.QueueUserWorkItem(new WaitCallback(StopProxyThread));
        }

        public static void StopProxyThread(Object obj)
        {
            WSHttpProxy.Stop();
        }


        /// <summary>
        /// Method LogData
        /// </summary>
        public bool LogData(string name, string data)
        {
            if ("WsLog" == name && Device.SimulatorConfig.WSLogEnabled && !wsLogFull)
            {
                Mutex m = null;
                // The named mutex (loggerMutex) lets one writer at a time append to the log. If the
                // wait times out, m stays null and nothing is written.
                AcquireMutex(ref m);
                if (m != null)
                {
                    string FILENAME = Device.SimulatorConfig.WSLogLocation;
                    try
                    {
                        using (FileStream fs = new FileStream(FILENAME, FileMode.Append, FileAccess.Write))
                        {
                            // The limit is WSLogSize kilobytes. With WSLogSize 100 the limit is
                            // 102,400: a 102,000-byte file plus 500 characters of data exceeds it,
                            // so nothing is written, the warning appears and logging stops. Here
                            // the data length counts characters, not encoded bytes.
                            if(fs.Length + data.Length > (long)(Device.UserConfig.WSLogSize*1024))
                            {
                                // The message box runs on its own thread so this call returns
                                // while the warning waits for the user.
                                ThreadStart ts = new ThreadStart(ShowWsLogError);
                                Thread t = new Thread(ts);
                                t.Start();
                                wsLogFull = true;
                                fs.Close();
                                // The finally block releases the mutex on this early return too.
                                return true;
                            }
                            StreamWriter sw = new StreamWriter(fs);
                            sw.Write(data);
                            sw.Flush();
                        }
                    }
                    finally
                    {
                        m.ReleaseMutex();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Method LogData
        /// </summary>
        public bool LogData(string name, byte[] data)
        {
            // Same name, enabled and size checks as the string overload, except that here the
            // length counts bytes.
            if ("WsLog" == name && Device.SimulatorConfig.WSLogEnabled && !wsLogFull)
            {
                Mutex m = null;
                AcquireMutex(ref m);
                if (m != null)
                {
                    string FILENAME = Device.SimulatorConfig.WSLogLocation;
                    try
                    {
                        using (FileStream fs = new FileStream(FILENAME, FileMode.Append, FileAccess.Write))
                        {
                            if (fs.Length + data.Length > (long)(Device.UserConfig.WSLogSize*1024))
                            {
                                ThreadStart ts = new ThreadStart(ShowWsLogError);
                                Thread t = new Thread(ts);
                                t.Start();
                                wsLogFull = true;
                                fs.Close();
                                return true;
                            }
                            StreamWriter sw = new StreamWriter(fs);
                            // The bytes are decoded as ASCII, so any byte above 127 is written as
                            // '?'.
                            string str = Encoding.ASCII.GetString(data);
                            sw.Write(str);
                            sw.Flush();
                        }
                    }
                    finally
                    {
                        m.ReleaseMutex();
                    }
                }
            }
            return true;
        }

        private static void ShowWsLogError()
        {
            MessageBox.Show(Device.ControlPanel, Generic.ERROR_WS_LOG_FULL,
                       Generic.ApplicationTitle, MessageBoxButtons.OK,
                       MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, 0);
        }

        /// <summary>
        /// The SOAP logger's lock, under the name AcquireMutex opens. Every message of the web
        /// service and the relay is written by this process, so the simulator creates it.
        /// </summary>
        private static readonly Mutex loggerMutex = new Mutex(false,
            5 == Environment.OSVersion.Version.Major ? @"OSASoapLogger" : @"Global\OSASoapLogger");

        private static void AcquireMutex(ref Mutex m)
        {
            try
            {
                // The name must match the one loggerMutex is created with. When the OS major
                // version is 5, it drops the Global prefix.
                string csMutexName = @"Global\OSASoapLogger";
                if (5 == Environment.OSVersion.Version.Major)
                {
                    csMutexName = @"OSASoapLogger";
                }
                // If no mutex of that name exists, the exception below is swallowed and m stays
                // null, so the caller writes nothing.
                m = Mutex.OpenExisting(csMutexName);
                // Waits at most 500 ms. On timeout m becomes null, so the caller neither writes
                // nor releases a mutex it does not hold.
                if (!m.WaitOne(500, true))
                {
                    System.Diagnostics.Trace.WriteLine("Mutex: OSASimulator.SoapLogger timed-out");
                    m = null; // We have timed out, back-off
                }
            }
            catch (WaitHandleCannotBeOpenedException)
            {// We will ignore if logger has not been started
            }
        }

        /// <summary>
        /// Method LogHeaders
        /// </summary>
        public bool LogHeaders(string name, string headerString)
        {
            // A null or empty header string is rejected before the name is even checked.
            if (String.IsNullOrEmpty(headerString))
            {
                throw new ArgumentNullException("headerString", Resource.ResourceManager["INVARGS"]);
            }
            bool wsLogged = false;
            if ("WsLog" == name)
            {
                NameValueCollection headers = new NameValueCollection();
                if (responseHeader != null)
                {
                    foreach (string key in responseHeader)
                    {
                        headers[key] = responseHeader[key];
                    }
                }


                // Each non-empty line is split at its first colon into a key and a trimmed value,
                // so "Content-Type: text/xml" gives "Content-Type" and "text/xml". A key already
                // copied from ResponseHeaders is replaced, with keys compared case-insensitively.
                string[] strHeaders = headerString.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < strHeaders.Length; i++)
                {
                    int splt = strHeaders[i].IndexOf(":");
                    string key = strHeaders[i].Substring(0, splt);
                    string value = strHeaders[i].Substring(splt + 1).Trim();
                    headers[key] = value;
                }

                // The logged head is a 200 status line, then one "key: value" line per merged
                // header, then a blank line.
                string strLine = "HTTP/1.1 200 Ok";
                foreach (string key in headers)
                {
                    strLine += "\r\n" + key + ": " + headers[key];
                }
                strLine += "\r\n\r\n";
                byte[] line = Encoding.ASCII.GetBytes(strLine);

                wsLogged = LogData(name, line);
            }
            // True only for "WsLog", since LogData returns true on every path. Any other name
            // returns false without logging.
            return wsLogged;
        }

        /// <summary>
        /// Contructor
        /// </summary>
        public SimulatorWSStub()
        {
        }
    }
}
