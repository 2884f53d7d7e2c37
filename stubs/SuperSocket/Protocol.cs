// Stand-in for SuperSocket 1.6's SuperSocket.SocketBase.Protocol: requests, their parser, and the
// receive filters that cut them out of a connection's bytes.
using System;
using System.Collections.Generic;

namespace SuperSocket.SocketBase.Protocol
{
    public class StringRequestInfo
    {
        public StringRequestInfo(string key, string body, string[] parameters)
        {
            Key = key;
            Body = body;
            Parameters = parameters;
        }

        public string Key { get; private set; }

        public string Body { get; private set; }

        public string[] Parameters { get; private set; }
    }

    /// <summary>Key before the first key separator, body after it, parameters split from the body.</summary>
    public class BasicRequestInfoParser
    {
        private readonly string keySeparator;
        private readonly string parameterSeparator;

        public BasicRequestInfoParser(string keySeparator, string parameterSeparator)
        {
            this.keySeparator = keySeparator;
            this.parameterSeparator = parameterSeparator;
        }

        public StringRequestInfo ParseRequestInfo(string source)
        {
            int position = source.IndexOf(keySeparator, StringComparison.Ordinal);
            string body = source.Substring(position + keySeparator.Length);
            return new StringRequestInfo(source.Substring(0, position), body, body.Split(parameterSeparator));
        }
    }

    /// <summary>Keeps what a connection has sent and cuts whole requests from it.</summary>
    public abstract class ReceiveFilter<TRequestInfo>
    {
        private readonly List<byte> received = new List<byte>();

        public List<TRequestInfo> Filter(byte[] readBuffer, int offset, int length)
        {
            received.AddRange(new ArraySegment<byte>(readBuffer, offset, length));
            List<TRequestInfo> requests = new List<TRequestInfo>();
            TRequestInfo request;
            while (TryTake(received, out request))
            {
                requests.Add(request);
            }
            return requests;
        }

        /// <summary>Removes one whole request from the front of received, or returns false to wait for more.</summary>
        protected abstract bool TryTake(List<byte> received, out TRequestInfo request);
    }

    public interface IReceiveFilterFactory<TRequestInfo>
    {
        ReceiveFilter<TRequestInfo> CreateFilter();
    }

    public class DefaultReceiveFilterFactory<TReceiveFilter, TRequestInfo> : IReceiveFilterFactory<TRequestInfo>
        where TReceiveFilter : ReceiveFilter<TRequestInfo>, new()
    {
        public ReceiveFilter<TRequestInfo> CreateFilter()
        {
            return new TReceiveFilter();
        }
    }
}
