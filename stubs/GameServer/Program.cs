// Stand-in for the game's web server (not the real one): starts the server on the port given.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            Server server = new Server(port);
            server.Start();
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
