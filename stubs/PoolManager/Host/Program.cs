// Stand-in for the Alchemy Platform pool service: serves LORROTECPoolManager over .NET remoting (TCP)
// on 127.0.0.1 at the port given, until it is stopped.
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using LORROTEC.Alchemy.Platform;

namespace PoolManagerHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            IDictionary properties = new Hashtable { { "port", int.Parse(args[0]) }, { "bindTo", "127.0.0.1" } };
            ChannelServices.RegisterChannel(new TcpChannel(properties, null, null), false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(LORROTECPoolManager), "LORROTECPoolManager", WellKnownObjectMode.Singleton);
            Console.WriteLine("Pool service stand-in on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
