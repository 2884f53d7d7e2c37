// Stand-in for SuperSocket 1.6's SuperSocket.Facility.Protocol receive filters.
using System;
using System.Collections.Generic;
using SuperSocket.SocketBase.Protocol;

namespace SuperSocket.Facility.Protocol
{
    /// <summary>A fixed-size header that tells the length of the body after it.</summary>
    public abstract class FixedHeaderReceiveFilter<TRequestInfo> : ReceiveFilter<TRequestInfo>
    {
        private readonly int headerSize;

        protected FixedHeaderReceiveFilter(int headerSize)
        {
            this.headerSize = headerSize;
        }

        protected abstract int GetBodyLengthFromHeader(byte[] header, int offset, int length);

        protected abstract TRequestInfo ResolveRequestInfo(ArraySegment<byte> header, byte[] bodyBuffer, int offset, int length);

        /// <summary>
        /// SuperSocket's filters have no TryTake: Filter there returns one request per call and
        /// reports the unread byte count through an out rest argument.
        /// </summary>
        protected override bool TryTake(List<byte> received, out TRequestInfo request)
        {
            request = default(TRequestInfo);
            if (received.Count < headerSize)
            {
                return false;
            }
            byte[] header = received.GetRange(0, headerSize).ToArray();
            int bodyLength = GetBodyLengthFromHeader(header, 0, headerSize);
            if (received.Count < headerSize + bodyLength)
            {
                return false;
            }
            byte[] body = received.GetRange(headerSize, bodyLength).ToArray();
            received.RemoveRange(0, headerSize + bodyLength);
            request = ResolveRequestInfo(new ArraySegment<byte>(header), body, 0, bodyLength);
            return true;
        }
    }

    /// <summary>A request from its begin mark through the first end mark after it.</summary>
    public abstract class BeginEndMarkReceiveFilter<TRequestInfo> : ReceiveFilter<TRequestInfo>
    {
        private readonly byte[] beginMark;
        private readonly byte[] endMark;

        protected BeginEndMarkReceiveFilter(byte[] beginMark, byte[] endMark)
        {
            this.beginMark = beginMark;
            this.endMark = endMark;
        }

        protected abstract TRequestInfo ProcessMatchedRequest(byte[] readBuffer, int offset, int length);

        protected override bool TryTake(List<byte> received, out TRequestInfo request)
        {
            request = default(TRequestInfo);
            int begin = IndexOf(received, beginMark, 0);
            int end = begin < 0 ? -1 : IndexOf(received, endMark, begin + beginMark.Length);
            if (end < 0)
            {
                return false;
            }
            byte[] matched = received.GetRange(begin, end + endMark.Length - begin).ToArray();
            received.RemoveRange(0, end + endMark.Length);
            request = ProcessMatchedRequest(matched, 0, matched.Length);
            return true;
        }

        private static int IndexOf(List<byte> received, byte[] mark, int start)
        {
            for (int i = start; i + mark.Length <= received.Count; i++)
            {
                int matched = 0;
                while (matched < mark.Length && received[i + matched] == mark[matched])
                {
                    matched++;
                }
                if (matched == mark.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
