// Stand-in for the game's stats web server, written for this project: it listens on 127.0.0.1,
// answers 200 to every GET and prints each request's path and query. It keeps nothing.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace StatsServer
{
	public class StatsListener
	{
		readonly HttpListener listener = new HttpListener();
		public readonly List<string> requests = new List<string>();
		public Action<string> logged = Console.WriteLine;

		public StatsListener(int port)
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			listener.BeginGetContext(Answer, null);
		}

		void Answer(IAsyncResult result)
		{
			HttpListenerContext context;
			try { context = listener.EndGetContext(result); listener.BeginGetContext(Answer, null); }
			catch (Exception) { return; }
			string line = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery;
			lock (requests) requests.Add(line);
			logged?.Invoke(line);
			byte[] body = Encoding.UTF8.GetBytes("ok");
			context.Response.StatusCode = context.Request.HttpMethod == "GET" ? 200 : 405;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		public void Stop() { listener.Close(); }

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
			new StatsListener(port);
			Console.WriteLine("stats server listening on http://127.0.0.1:" + port + "/");
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}
	}
}
