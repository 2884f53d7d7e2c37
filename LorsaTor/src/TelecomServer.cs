/*
 * Server for RaldezaSession connections, each reading its stream through a TelecomReceiveFilter
 * made by the default factory, so requests arrive as parsed StringRequestInfo.
 */
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;
using SuperSocket.Facility.Protocol;

namespace LorsaTor
{
    public class TelecomServer : AppServer<RaldezaSession>
    {
        public TelecomServer():base(new DefaultReceiveFilterFactory<TelecomReceiveFilter, SuperSocket.SocketBase.Protocol.StringRequestInfo>())
        {
            
        }
        protected override void OnStarted()
        {
            base.OnStarted();
        }
    }

    
}
