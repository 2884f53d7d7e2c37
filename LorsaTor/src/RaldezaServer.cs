/*
 * A socket server that gives each connection its own RaldezaReceiveFilter producing string
 * requests.
 */
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;

namespace LorsaTor
{
    public class RaldezaServer : AppServer<RaldezaSession>
    {
        public RaldezaServer() : base(new DefaultReceiveFilterFactory<RaldezaReceiveFilter, StringRequestInfo>())
        {

        }
    }
}
