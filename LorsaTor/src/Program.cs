using System.Configuration;
using System.Threading;

namespace LorsaTor
{
    class Program
    {
        /// <summary>
        /// Starts RaldezaServer (device frames over TCP) and TelecomServer (the platform's HTTP
        /// push) on the ports that App.config names, and runs until the process is stopped.
        /// </summary>
        static void Main(string[] args)
        {
            RaldezaServer raldezaServer = new RaldezaServer();
            raldezaServer.Setup(int.Parse(ConfigurationManager.AppSettings["RaldezaPort"]));
            raldezaServer.Start();
            TelecomServer telecomServer = new TelecomServer();
            telecomServer.Setup(int.Parse(ConfigurationManager.AppSettings["TelecomPort"]));
            telecomServer.Start();
            raldezaServer.Logger.Info("RaldezaServer and TelecomServer are running");
            Thread.Sleep(Timeout.Infinite);
        }

    }
  
}
