// Stand-in for Unity's WWW and TextAsset (see README): WWW does a real HTTP GET.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;
		volatile bool m_done;

		public WWW(string url)
		{
			this.url = url;
			m_task = Fetch(url);
		}

		async Task Fetch(string address)
		{
			try
			{
				using (HttpResponseMessage r = await s_client.GetAsync(address).ConfigureAwait(false))
				{
					m_bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { m_error = e.InnerException != null ? e.InnerException.Message : e.Message; }
			m_done = true;
		}

		// The frame after the request was made waits for its answer, so that runs repeat.
		internal void Wait() { try { m_task.Wait(); } catch (AggregateException) { } }

		public string url { get; private set; }
		public bool isDone { get { return m_done; } }
		public string error { get { return m_done ? m_error : null; } }
		public string text { get { return m_done ? Encoding.UTF8.GetString(m_bytes) : ""; } }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset(string name, string text) { this.name = name; m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
	}
}
