// Stand-in for the game's HTTP server: answers the scripts' calls on a free loopback port.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class Server : IDisposable
	{
		private HttpListener m_listener;

		// The base address, "http://127.0.0.1:PORT" (no trailing slash), once started.
		public string Url { get; private set; }

		// Whether /pay/checkPay answers paid; a test switches it.
		public bool Paid { get; set; }

		// The query of every /android/record call, in order (lock the list to read it while the game runs).
		public List<Dictionary<string, string>> Records { get; } = new List<Dictionary<string, string>>();

		public string Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			m_listener = new HttpListener();
			m_listener.Prefixes.Add(Url + "/");
			m_listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
			return Url;
		}

		public void Stop()
		{
			if (m_listener != null)
				m_listener.Close();
			m_listener = null;
		}

		public void Dispose()
		{
			Stop();
		}

		private void Serve()
		{
			HttpListener listener = m_listener;
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string body = Answer(context.Request);
				byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
				try
				{
					context.Response.StatusCode = body == null ? 404 : 200;
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
				catch (Exception)
				{
					// Stopped or hung up while replying: only this reply ends.
				}
			}
		}

		private string Answer(HttpListenerRequest request)
		{
			var query = request.QueryString;
			switch (request.Url.AbsolutePath)
			{
				case "/user/init":
					if (string.IsNullOrEmpty(query["openId"]) || string.IsNullOrEmpty(query["sessionId"]))
						return "{\"code\":1018,\"result\":{\"ret\":1018,\"msg\":\"not signed in\"}}";
					string token = Guid.NewGuid().ToString("N");
					return "{\"code\":0,\"result\":{\"token\":\"" + token + "\",\"url\":\"token=" + token + "\"}}";
				case "/pay/checkPay":
					return Paid ? "{\"ret\":0}" : "{\"ret\":1,\"msg\":\"unpaid\"}";
				case "/android/record":
					Dictionary<string, string> record = new Dictionary<string, string>();
					foreach (string key in query.AllKeys)
						record[key ?? ""] = query[key];
					lock (Records)
						Records.Add(record);
					return "{\"code\":0}";
				case "/server/time": // plain text: the current Unix time in milliseconds
					return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
			}
			return null;
		}
	}
}
