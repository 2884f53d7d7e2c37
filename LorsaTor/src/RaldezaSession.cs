/*
 * The session type of RaldezaServer; it adds nothing of its own.
 */
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;

namespace LorsaTor
{
    public class RaldezaSession : AppSession<RaldezaSession, StringRequestInfo>
    {
    }
}
