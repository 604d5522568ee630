/*
 * Records one call between two endpoints as a numbered message whose body holds the XML of its
 * non-null arguments, in the same format Log uses.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Data;
using System.Diagnostics;
using System.Text;

namespace OsaSimulator.Debug
{
    public class Message
    {
	/// <summary>
	/// The counter is static, so numbers run across all Message instances in the process, starting
	/// at 0.
	/// </summary>
	static int _sequence;	
	public int _N;
	public MessageEndpoint _Src;
	public MessageEndpoint _Dest;
	public MessageType _Type;
	public string _Body = "";
	public string _Name = "";
	public bool _Return;
	
        public Message(string name, MessageEndpoint src, MessageEndpoint dest, MessageType type,
            object[] args, bool bReturn)
	{
            // A null args array throws before a number is taken; null elements inside it are
            // skipped.
            if (args == null)
            {
                throw new ArgumentNullException("args", Resource.ResourceManager["INVARGS"]);
            }

	    _N = _sequence ++;
	    _Name = name;
	    _Src = src;
	    _Dest = dest;
	    _Type = type;
	    
            MemoryStream stream = new MemoryStream();
            foreach(object val in args)
            {                
                if (val != null)
                {
                    XmlSerializer ser = new XmlSerializer(val.GetType());
                    ser.Serialize(stream, val);
                    stream.Write(new byte[]{13, 10}, 0, 2);
                }
            }            
            
            // As in Log, GetBuffer can include unused capacity beyond the written data, so only
            // Length bytes are decoded.
            _Body = System.Text.Encoding.ASCII.GetString(stream.GetBuffer(), 0, (int)stream.Length).Replace("<?xml version=\"1.0\"?>", "");
            
	    _Return = bReturn;
        }
	/// <summary>
	/// Keeps the last path segment before any query string, so "a/b/Op?x=1" becomes "Op...".
	/// </summary>
	private static string chopItUp(string s)
	{
	    int i = s.IndexOf("?");
	    
	    if (i > -1)
	    {
	    	s = s.Substring(0, i);	    
	    }
	    
	    i = s.LastIndexOf("/");
	    
	    if (i > -1)
	    {
	    	s = s.Substring(i + 1);
	    }
	    
	    return s + "...";
	}

    }
}
