namespace OsaSimulator.WS
{
    /// <summary>
    /// Two-value reply of the eOsa operations: result and errCode. JavaScriptSerializer writes
    /// the property names as the JSON keys the pages read.
    /// </summary>
    internal sealed class ErrCodeReply<TResult, TErrCode>
    {
        private readonly TResult _result;
        private readonly TErrCode _errCode;

        public ErrCodeReply(TResult result, TErrCode errCode)
        {
            _result = result;
            _errCode = errCode;
        }

        public TResult result
        {
            get { return _result; }
        }

        public TErrCode errCode
        {
            get { return _errCode; }
        }
    }

    /// <summary>
    /// Reply carrying the job's uid with the result.
    /// </summary>
    internal sealed class UidReply<TResult, TUid>
    {
        private readonly TResult _result;
        private readonly TUid _uid;

        public UidReply(TResult result, TUid uid)
        {
            _result = result;
            _uid = uid;
        }

        public TResult result
        {
            get { return _result; }
        }

        public TUid uid
        {
            get { return _uid; }
        }
    }

    /// <summary>
    /// Reply carrying an XML document as text with the result.
    /// </summary>
    internal sealed class XmlDataReply<TResult, TXmlData>
    {
        private readonly TResult _result;
        private readonly TXmlData _xmlData;

        public XmlDataReply(TResult result, TXmlData xmlData)
        {
            _result = result;
            _xmlData = xmlData;
        }

        public TResult result
        {
            get { return _result; }
        }

        public TXmlData xmlData
        {
            get { return _xmlData; }
        }
    }

    /// <summary>
    /// Reply of a check: success and its error code.
    /// </summary>
    internal sealed class SuccessReply<TSuccess, TErrCode>
    {
        private readonly TSuccess _success;
        private readonly TErrCode _errCode;

        public SuccessReply(TSuccess success, TErrCode errCode)
        {
            _success = success;
            _errCode = errCode;
        }

        public TSuccess success
        {
            get { return _success; }
        }

        public TErrCode errCode
        {
            get { return _errCode; }
        }
    }

    /// <summary>
    /// Reply carrying a count with the result.
    /// </summary>
    internal sealed class CountReply<TResult, TCount>
    {
        private readonly TResult _result;
        private readonly TCount _count;

        public CountReply(TResult result, TCount count)
        {
            _result = result;
            _count = count;
        }

        public TResult result
        {
            get { return _result; }
        }

        public TCount count
        {
            get { return _count; }
        }
    }
}
