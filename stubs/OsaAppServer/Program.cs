// Stand-in: OsaAppServer, a small local server for running the simulator without the outside
// servers it talks to. It replaces an OSA application's own web server (pages, Event calls, scan
// file delivery; see ApplicationService.cs) and the external authority server (see
// AuthorityService.cs), both on http://127.0.0.1:PORT/ and this machine's own address. SOAP
// calls are told apart by their SOAPAction header.
//   mono OsaAppServer.exe --port N [--users FILE] [--files DIR]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace OsaAppServer
{
    /// <summary>
    /// Starts the listener and routes each request to the application or the authority.
    /// </summary>
    public class Program
    {
        private readonly ApplicationService application;
        private readonly AuthorityService authority;

        private Program(ApplicationService application, AuthorityService authority)
        {
            this.application = application;
            this.authority = authority;
        }

        /// <summary>
        /// Parses the options and serves until the process is stopped.
        /// </summary>
        public static int Main(string[] args)
        {
            int port = 0;
            string users = null;
            string files = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        int.TryParse(args[i + 1], out port);
                        break;
                    case "--users":
                        users = args[i + 1];
                        break;
                    case "--files":
                        files = args[i + 1];
                        break;
                    default:
                        port = 0;
                        i = args.Length;
                        break;
                }
            }
            if (port <= 0 || port > 65535 || args.Length % 2 != 0)
            {
                Console.Error.WriteLine("usage: OsaAppServer --port N [--users FILE] [--files DIR]");
                return 2;
            }
            if (files == null)
            {
                files = Path.Combine(Path.GetTempPath(), "OsaAppServer-" + Guid.NewGuid().ToString("N"));
            }
            Program program = new Program(new ApplicationService(files), new AuthorityService(users));

            // The simulator's page proxy sends a loopback application address to this machine's own
            // address (as a device on the network would reach it), so the server listens there too.
            List<TcpListener> listeners = new List<TcpListener>();
            listeners.Add(new TcpListener(IPAddress.Loopback, port));
            foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address))
                {
                    listeners.Add(new TcpListener(address, port));
                }
            }
            foreach (TcpListener listener in listeners)
            {
                listener.Start();
                TcpListener accepting = listener;
                Thread thread = new Thread(delegate () { program.Accept(accepting); });
                thread.IsBackground = true;
                thread.Start();
            }
            Log("Listening on http://127.0.0.1:" + port + "/ and this machine's own address (pages /app/, /events, /files; SOAP: POST with SOAPAction to any path); files in " + files);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// Hands each connection of one listener to the thread pool.
        /// </summary>
        private void Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(delegate { Handle(client); });
            }
        }

        /// <summary>
        /// Writes a time-stamped line to stdout.
        /// </summary>
        public static void Log(string message)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + message);
        }

        /// <summary>
        /// Reads and answers one request, then closes the connection. Failures become a SOAP
        /// fault for SOAP calls (see HandleSoap) and a 500 (or 400 for a malformed request) otherwise.
        /// </summary>
        private void Handle(TcpClient client)
        {
            using (client)
            {
                HttpExchange exchange = null;
                try
                {
                    exchange = new HttpExchange(client.GetStream());
                    string action = exchange.Headers["SOAPAction"];
                    string contentType = exchange.Headers["Content-Type"];
                    if (exchange.Method == "POST" && action != null)
                    {
                        HandleSoap(exchange, action);
                    }
                    else if (exchange.Method == "POST" && contentType != null
                        && contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                    {
                        IList<string> kept = application.ReceiveFiles(contentType, exchange.Body);
                        exchange.Reply(200, "text/plain; charset=utf-8", string.Join("\n", kept) + "\n");
                    }
                    else
                    {
                        HandlePage(exchange);
                    }
                }
                catch (Exception ex)
                {
                    Log("Error on " + (exchange == null ? "a malformed request" : exchange.Method + " " + exchange.Path) + ": " + ex.Message);
                    try
                    {
                        if (exchange == null)
                        {
                            byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                            client.GetStream().Write(answer, 0, answer.Length);
                        }
                        else
                        {
                            exchange.Reply(500, "text/plain; charset=utf-8", ex.Message);
                        }
                    }
                    catch (Exception)
                    {
                        // The client may have gone already.
                    }
                }
            }
        }

        /// <summary>
        /// Passes a SOAP call to its method and sends the response, or a fault with status 500.
        /// </summary>
        private void HandleSoap(HttpExchange exchange, string action)
        {
            byte[] answer;
            int status = 200;
            try
            {
                SoapMessage message = new SoapMessage(action, new MemoryStream(exchange.Body));
                switch (message.Name)
                {
                    case "Event":
                        answer = application.Event(message);
                        break;
                    case "Hello":
                        answer = authority.Hello(message);
                        break;
                    case "Authenticate":
                        answer = authority.Authenticate(message);
                        break;
                    case "Authorize":
                    case "AuthorizeEx":
                        answer = authority.Authorize(message);
                        break;
                    case "GetUserInfo":
                        answer = authority.GetUserInfo(message);
                        break;
                    default:
                        throw new SoapFault(SoapFault.ClientCode, "Unknown SOAPAction " + action);
                }
            }
            catch (SoapFault fault)
            {
                answer = SoapMessage.Fault(fault);
                status = 500;
            }
            exchange.Reply(status, "text/xml; charset=utf-8", answer);
        }

        /// <summary>
        /// The pages: /app/ and /app/next (XHTML, served as text/xml), /events and /files (plain
        /// text lists).
        /// </summary>
        private void HandlePage(HttpExchange exchange)
        {
            string xhtml = "text/xml; charset=utf-8";
            switch (exchange.Path)
            {
                case "/app/":
                    exchange.Reply(200, xhtml, ApplicationService.IndexPage());
                    break;
                case "/app/next":
                    string text = exchange.Method == "POST"
                        ? ApplicationService.ReadForm(Encoding.UTF8.GetString(exchange.Body))["text"]
                        : exchange.Query["text"];
                    exchange.Reply(200, xhtml, ApplicationService.NextPage(text));
                    break;
                case "/events":
                    exchange.Reply(200, "text/plain; charset=utf-8", application.EventList());
                    break;
                case "/files":
                    exchange.Reply(200, "text/plain; charset=utf-8", application.FileList());
                    break;
                default:
                    exchange.Reply(404, "text/plain; charset=utf-8", "Not found: " + exchange.Path + "\n");
                    break;
            }
        }
    }
}
