/*
 * Event data with public Name, Value, Start and Length fields, defaulting to null and zero.
 */
using System;

namespace NFWrapper
{
    public class JavascriptEventArgs : EventArgs
    {
        public String Name;
        public String Value;
        public int Start;
        public int Length;

        public JavascriptEventArgs()
		{
		}
    }
}
