// Stand-in for Unity's WWW: a real HTTP GET started in the constructor on a background task; a coroutine yields until it is done.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient s_client = new HttpClient();

		readonly string m_url;
		byte[] m_bytes = new byte[0];
		string m_error;
		volatile bool m_isDone;

		public WWW(string url)
		{
			m_url = url;
			Task.Run(Get);
		}

		async Task Get()
		{
			try
			{
				using (HttpResponseMessage response = await s_client.GetAsync(m_url))
				{
					m_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
			m_isDone = true;
		}

		// Null when the request succeeded (or is not done yet).
		public string error
		{
			get { return m_isDone ? m_error : null; }
		}

		public string text
		{
			get { return m_isDone ? Encoding.UTF8.GetString(m_bytes) : string.Empty; }
		}

		public override bool keepWaiting
		{
			get { return !m_isDone; }
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
