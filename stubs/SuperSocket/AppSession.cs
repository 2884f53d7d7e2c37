// Stand-in for SuperSocket 1.6's AppSession: one client connection of an AppServer.
using System.Net.Sockets;
using SuperSocket.SocketBase.Logging;

namespace SuperSocket.SocketBase
{
    public abstract class AppSession<TSession, TRequestInfo> where TSession : AppSession<TSession, TRequestInfo>, new()
    {
        public ILog Logger { get; } = new ConsoleLog();

        /// <summary>The AppServer that accepted this session.</summary>
        public object AppServer { get; internal set; }

        internal NetworkStream Stream { get; set; }

        public void Send(byte[] data, int offset, int length)
        {
            Stream.Write(data, offset, length);
        }
    }
}
