// Stand-in for the RFID reader device (not the real reader): see Reader.cs.
// Usage: ReaderStandIn <port> <uid:antenna> [<uid:antenna> ...]
using System;
using System.Linq;
using System.Threading;

namespace ReaderStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ReaderStandIn <port> <uid:antenna> ...");
                return 1;
            }
            Reader reader = new Reader(args.Skip(1));
            reader.Start(int.Parse(args[0]));
            Console.WriteLine("reader stand-in listening on 127.0.0.1:" + reader.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
