// The stats server stand-in on a free local port, shared by the tests that post statistics.
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using StatsServer;

public static class Stats
{
	static StatsListener listener;
	public static string Url;

	public static StatsListener Server
	{
		get
		{
			if (listener == null)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				listener = new StatsListener(port) { logged = null };
				Url = "http://127.0.0.1:" + port + "/";
			}
			return listener;
		}
	}

	/// <summary>Waits up to two seconds for a request whose path and query hold every part.</summary>
	public static string Request(params string[] parts)
	{
		for (int i = 0; i < 200; i++)
		{
			lock (Server.requests)
			{
				string found = Server.requests.LastOrDefault(r => parts.All(r.Contains));
				if (found != null) return found;
			}
			Thread.Sleep(10);
		}
		return null;
	}
}
