// Stand-in for SuperSocket 1.6's ILog: timestamped lines on the console.
using System;

namespace SuperSocket.SocketBase.Logging
{
    /// <summary>
    /// Only Info and Error here; SuperSocket's ILog also has Debug, Warn and Fatal.
    /// </summary>
    public interface ILog
    {
        void Info(string message);

        void Error(string message);
    }

    public class ConsoleLog : ILog
    {
        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Error(string message)
        {
            Write("ERROR", message);
        }

        private static void Write(string level, string message)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + message);
        }
    }
}
