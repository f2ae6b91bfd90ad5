using System.Collections.Specialized;

namespace Sage.Diagnostics
{
    /// <summary>
    /// Splits a traced line into the data the trace classes put before it and the message itself.
    /// The data is written as DataStart key=value (DataSeparator key=value)* DataEnd, e.g. "\u0002MC=Verbose\u001fOID=42\u0003text".
    /// A line without that prefix is all message.
    /// </summary>
    [TraceListenerIgnoreType]
    internal sealed class TraceMessageDataReader
    {
        internal const char DataStart = '\u0002';
        internal const char DataSeparator = '\u001f';
        internal const char DataEnd = '\u0003';

        public TraceMessageDataReader(string messageData)
        {
            _message = messageData ?? string.Empty;
            int end = _message.IndexOf(DataEnd);
            if (_message.Length > 0 && _message[0] == DataStart && end > 0)
            {
                foreach (string pair in _message.Substring(1, end - 1).Split(DataSeparator))
                {
                    int equals = pair.IndexOf('=');
                    if (equals > 0)
                    {
                        _data[pair.Substring(0, equals)] = pair.Substring(equals + 1);
                    }
                }
                _message = _message.Substring(end + 1);
            }
        }

        public bool ContainsData(string key)
        {
            return _data.ContainsKey(key);
        }

        public string GetData(string key)
        {
            return _data[key];
        }

        public string Message
        {
            get { return _message; }
        }

        private readonly StringDictionary _data = new StringDictionary();
        private readonly string _message;
    }
}
