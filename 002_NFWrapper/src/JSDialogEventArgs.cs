/*
 * Event data holding one public Message string, null until assigned.
 */
using System;

namespace NFWrapper
{
    public class JSDialogEventArgs : EventArgs
    {
        public String Message;

        public JSDialogEventArgs()
		{
		}
    }
}
