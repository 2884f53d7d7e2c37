// Stand-in for SuperSocket 1.6's AppServer, written from LorsaTor's callers: it listens on TCP,
// gives each connection a session and its own receive filter, and runs the command whose Name
// equals each request's Key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Logging;
using SuperSocket.SocketBase.Protocol;

namespace SuperSocket.SocketBase
{
    public abstract class AppServer<TSession> where TSession : AppSession<TSession, StringRequestInfo>, new()
    {
        private readonly IReceiveFilterFactory<StringRequestInfo> receiveFilterFactory;
        private readonly Dictionary<string, CommandBase<TSession, StringRequestInfo>> commands;
        private TcpListener listener;
        private volatile bool stopped;

        public ILog Logger { get; } = new ConsoleLog();

        protected AppServer(IReceiveFilterFactory<StringRequestInfo> receiveFilterFactory)
        {
            this.receiveFilterFactory = receiveFilterFactory;
            // The commands are the concrete CommandBase classes of the assembly that holds the server.
            commands = GetType().Assembly.GetTypes()
                .Where(type => !type.IsAbstract && typeof(CommandBase<TSession, StringRequestInfo>).IsAssignableFrom(type))
                .Select(type => (CommandBase<TSession, StringRequestInfo>)Activator.CreateInstance(type))
                .ToDictionary(command => command.Name);
        }

        /// <summary>
        /// Returns nothing, unlike SuperSocket's Setup, which returns a bool telling whether setup
        /// succeeded.
        /// </summary>
        public void Setup(int port)
        {
            listener = new TcpListener(IPAddress.Any, port);
        }

        /// <summary>
        /// SuperSocket's Start likewise returns a bool; this one returns nothing.
        /// </summary>
        public void Start()
        {
            listener.Start();
            OnStarted();
            _ = AcceptAsync();
        }

        public void Stop()
        {
            stopped = true;
            listener.Stop();
        }

        protected virtual void OnStarted()
        {
            Logger.Info(GetType().Name + " listening on " + listener.LocalEndpoint);
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception e)
                {
                    if (stopped)
                    {
                        return;
                    }
                    Logger.Error(e.ToString());
                    continue;
                }
                _ = Task.Run(() => ReceiveAsync(client));
            }
        }

        private async Task ReceiveAsync(TcpClient client)
        {
            using (client)
            {
                TSession session = new TSession { AppServer = this, Stream = client.GetStream() };
                ReceiveFilter<StringRequestInfo> filter = receiveFilterFactory.CreateFilter();
                byte[] buffer = new byte[4096];
                int read;
                try
                {
                    while ((read = await session.Stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        try
                        {
                            foreach (StringRequestInfo request in filter.Filter(buffer, 0, read))
                            {
                                Execute(session, request);
                            }
                        }
                        catch (Exception e)
                        {
                            session.Logger.Error(e.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    session.Logger.Info("connection closed: " + e.Message);
                }
            }
        }

        private void Execute(TSession session, StringRequestInfo request)
        {
            CommandBase<TSession, StringRequestInfo> command;
            if (!commands.TryGetValue(request.Key, out command))
            {
                session.Logger.Error("no command for " + request.Key);
                return;
            }
            command.ExecuteCommand(session, request);
        }
    }
}
