/*
 * Writes numbered trace entries for UI and web-service traffic to logs\Sequence.txt, and
 * unnumbered text or XML to logs\Log.txt, both under the application directory. The UI and WS
 * methods take the next number from a shared counter, build a header with _getHeader and append
 * their data or XML-serialized arguments. They then queue the string to the thread pool, where
 * _atomicStringWrite writes it under a lock. Both writers open when the class is first used,
 * replace any earlier file, and stay open until Close.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Globalization;
using OsaSimulator.Utility;
using System.Threading;
using System.Text;

namespace OsaSimulator.Debug
{
    /// <summary>
    /// Logging function routines.
    /// </summary>
    public class Log
    {	
	//Keep track of sequence	
	private static int _sequenceNumber = 0;		
		
        /// <summary>
        /// The logs folder must already exist under Utils.AppDir, or the static initializer fails
        /// and every later use of Log throws TypeInitializationException.
        /// </summary>
        private static TextWriter _output =new StreamWriter(Utils.AppDir + @"\logs\Log.txt",false);
	/// <summary>
	/// Only numbered entries go to this file, and this writer object also serves as the lock in
	/// _atomicStringWrite.
	/// </summary>
	private static TextWriter _sequence = new StreamWriter(Utils.AppDir + @"\logs\Sequence.txt",false);	
	
	
        /// <summary>
        /// The number is taken on the calling thread before queuing, so the header records call
        /// order even if pool threads write entries to the file in another order.
        /// </summary>
        public static void WriteUIRequest (string data) 
        {            
	    // Interlocked.Increment returns the new value, so subtracting one makes the first entry 0
	    // and gives concurrent callers distinct numbers.
	    int currLogSequence = Interlocked.Increment(ref _sequenceNumber) - 1;            
            // Example: entry 5 with data "x" becomes "[#5#].[#UI Request#]x", with no separator
            // and no line break added.
            string finalStr = _getHeader(currLogSequence, "UI Request") + data;                              
            ThreadPool.QueueUserWorkItem(new WaitCallback(_atomicStringWrite), finalStr);						
        }

        public static void WriteUIResponse (string data) 
        {         		
        	int currLogSequence = Interlocked.Increment(ref _sequenceNumber) - 1;            
            string finalStr = _getHeader(currLogSequence, "UI Response") + data;                              
            ThreadPool.QueueUserWorkItem(new WaitCallback(_atomicStringWrite), finalStr);
        }

        /// <summary>
        /// A null array throws before a number is taken, so a rejected call leaves no gap in the
        /// numbering; null elements are skipped.
        /// </summary>
        public static void WriteMFPWSRequest(string name, object[] vals)
        {
            if (vals == null)
            {
                throw new ArgumentNullException("vals", Resource.ResourceManager["INVARGS"]);
            }

	    int currLogSequence = Interlocked.Increment(ref _sequenceNumber) - 1;            
            // First serialize object
            MemoryStream stream = new MemoryStream();
            foreach (object val in vals)
            {
                if (val != null)
                {
                    // A serializer is built for each element's runtime type, so the array may mix
                    // types; each element's XML is followed by CR LF (13, 10).
                    XmlSerializer ser = new XmlSerializer(val.GetType());
                    ser.Serialize(stream, val);
                    stream.Write(new byte[]{13, 10}, 0, 2);
                }
            }            
            // GetBuffer returns the whole internal buffer, so only its first Length bytes are decoded,
            // and ASCII replaces any non-ASCII byte with a question mark. The XML declaration is
            // removed so that only the body follows the header.
            string str = System.Text.Encoding.ASCII.GetString(stream.GetBuffer(), 0, (int)stream.Length).Replace("<?xml version=\"1.0\"?>", "");
            // Example: name "GetJob" as entry 7 yields "[#7#].[#MFP WS Request#]GetJob " followed
            // by the serialized bodies.
            string finalStr = _getHeader(currLogSequence, "MFP WS Request") + name + " " + str;
            ThreadPool.QueueUserWorkItem(new WaitCallback(_atomicStringWrite), finalStr);
        }

        /// <summary>
        /// Failures of the listed exception types go to Trace and are swallowed, so no entry is
        /// queued even though a number was already consumed; other exception types propagate.
        /// </summary>
        public static void WriteMFPWSResponse(string name, object val)
        {    
            try
            {
                int currLogSequence = Interlocked.Increment(ref _sequenceNumber) - 1;            

                // First serialize object
                string str = "";
                MemoryStream stream = new MemoryStream();

                // A null value logs only the header, the name and a trailing space.
                if (val != null)
                {
                    XmlSerializer ser = null;
                    ser = new XmlSerializer(val.GetType());
                    ser.Serialize(stream, val);
                    stream.Write(new byte[] { 13, 10 }, 0, 2);
                    str = System.Text.Encoding.ASCII.GetString(stream.GetBuffer(), 0, (int)stream.Length).Replace("<?xml version=\"1.0\"?>", "");
                }

                string finalStr = _getHeader(currLogSequence, "MFP WS Response") + name + " " + str;
                ThreadPool.QueueUserWorkItem(new WaitCallback(_atomicStringWrite), finalStr);
            }
            catch (NullReferenceException ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Exception occured in WriteMFPWSResponse is: {0}", ex.Message));
            }
            catch (UnauthorizedAccessException ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Exception occured in WriteMFPWSResponse is: {0}", ex.Message));
            }
            catch (ApplicationException ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Exception occured in WriteMFPWSResponse is: {0}", ex.Message));
            } 
           catch (ArgumentNullException ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Exception occured in WriteMFPWSResponse is: {0}", ex.Message));
            }
            catch (ArgumentOutOfRangeException ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Exception occured in WriteMFPWSResponse is: {0}", ex.Message));
            }
            catch (ArgumentException ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Exception occured in WriteMFPWSResponse is: {0}", ex.Message));
            }
            catch (NotSupportedException ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Exception occured in WriteMFPWSResponse is: {0}", ex.Message));
            }
            catch (ObjectDisposedException ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Exception occured in WriteMFPWSResponse is: {0}", ex.Message));
            }
             catch (IOException ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Exception occured in WriteMFPWSResponse is: {0}", ex.Message));
            }
        }       
	public static void WriteAppWSRequest(string name, object []vals)
        {
            if (vals == null)
            {
                throw new ArgumentNullException("vals", Resource.ResourceManager["INVARGS"]);
            }
	    int currLogSequence = Interlocked.Increment(ref _sequenceNumber) - 1;            
            // First serialize object
            MemoryStream stream = new MemoryStream();
            foreach(object val in vals)
            {                
                if (val != null)
                {
                    XmlSerializer ser = new XmlSerializer(val.GetType());
                    ser.Serialize(stream, val);
                    stream.Write(new byte[]{13, 10}, 0, 2);
                }
            }            
            string str = System.Text.Encoding.ASCII.GetString(stream.GetBuffer(), 0, (int)stream.Length).Replace("<?xml version=\"1.0\"?>", "");
            string finalStr = _getHeader(currLogSequence, "App WS Request") + name + " " + str;
            ThreadPool.QueueUserWorkItem(new WaitCallback(_atomicStringWrite), finalStr);
        }

        /// <summary>
        /// Same format as WriteMFPWSResponse but without its exception handling, so serialization
        /// failures reach the caller after a number has been taken.
        /// </summary>
        public static void WriteAppWSResponse(string name, object val)
        {
	    int currLogSequence = Interlocked.Increment(ref _sequenceNumber) - 1;            
            
            // First serialize object
            string str = "";
            MemoryStream stream = new MemoryStream();

            if (val != null)
            {
                XmlSerializer ser = new XmlSerializer(val.GetType());
                ser.Serialize(stream, val);
                stream.Write(new byte[]{13, 10}, 0, 2);            
                str = System.Text.Encoding.ASCII.GetString(stream.GetBuffer(), 0, (int)stream.Length).Replace("<?xml version=\"1.0\"?>", "");
            }

            string finalStr = _getHeader(currLogSequence, "App WS Response") + name + " " + str;                      
            ThreadPool.QueueUserWorkItem(new WaitCallback(_atomicStringWrite), finalStr);
        }
	
	/// <summary>
	/// Runs on a thread-pool thread; the lock keeps concurrent entries from interleaving, and Flush
	/// puts each entry on disk without waiting for Close.
	/// </summary>
	private static void _atomicStringWrite(Object o)
	{            
            lock(_sequence)
            {	
            	_sequence.Write((string)o);
            	_sequence.Flush();            			    	            
            }
        }
	
        private static string _getHeader(int n, string type)
        {
            // Invariant culture keeps the number in plain digits; n = 12 with type "UI Request"
            // gives "[#12#].[#UI Request#]".
            return "[#" + n.ToString(CultureInfo.InvariantCulture) + "#].[#" + type + "#]";
        }

        /// <summary>
        /// Writes to Log.txt on the calling thread, unnumbered and outside the lock used for
        /// Sequence.txt, flushing on each call.
        /// </summary>
        public static void Write(string s) 
        {            
            _output.Write (s);
            _output.Flush ();
        }

        public static void Write(Object o)
        {
            // Null objects are ignored; otherwise the XML, with its declaration, is written and
            // followed by a newline.
            if (o != null)
            {
                XmlSerializer ser = new XmlSerializer(o.GetType());
                ser.Serialize(_output, o);
                _output.WriteLine();
                _output.Flush();
            }
        }

        // Closes the log file
        public static void Close ()
        {
            // Once closed, further writes on either writer throw ObjectDisposedException.
            _output.Close ();
	    _sequence.Close();
        }
    }
}
