/*
 * Looks up strings from the HTTPErrorCodes resource set embedded in this assembly, through one
 * shared instance that callers reach with the static ResourceManager property and then index by
 * key.
 */
using System;
using System.Resources;
using System.Reflection;

namespace OsaSimulator.UI
{
    public sealed class Resource
    {
        private ResourceManager _rm;
        internal static Resource ResourceManager { get { return _internalResource; } }        
        private Resource() { 
            // The base name is built from the class's namespace, so it resolves to
            // OsaSimulator.UI.HTTPErrorCodes; moving the class changes which resource is read.
            _rm = new ResourceManager(GetType().Namespace+".HTTPErrorCodes",GetType().Assembly); 
        }
        
        private static Resource _internalResource =  new Resource();
        internal string this[string key]{
            get{
                // GetString reads for the current UI culture and returns null when the key is
                // absent.
                string retString = _rm.GetString(key);
                return retString;
            }
        }

        internal string FormatMessage(string key, params object[] arguments)
        {
           return string.Format(System.Globalization.CultureInfo.CurrentCulture, this[key], arguments);        
        }
    
        internal abstract class Exception
        {
            protected Exception() { }
        }
      
    }
}
