// Stand-in for SuperSocket 1.6's CommandBase: the server runs the command whose Name equals a
// request's Key.
namespace SuperSocket.SocketBase.Command
{
    public abstract class CommandBase<TSession, TRequestInfo>
    {
        public virtual string Name
        {
            get { return GetType().Name; }
        }

        public abstract void ExecuteCommand(TSession session, TRequestInfo requestInfo);
    }
}
