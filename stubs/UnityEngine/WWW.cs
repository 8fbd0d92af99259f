// Stand-in for UnityEngine.WWW (Unity engine): file:// and loopback http(s) fetched in the background; other hosts fail (no network here).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient();

		readonly string m_url;
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url)
		{
			m_url = url;
			Task.Run(new Action(Fetch));
		}

		void Fetch()
		{
			try
			{
				Uri uri = new Uri(m_url);
				if (uri.IsFile)
				{
					m_bytes = File.ReadAllBytes(uri.LocalPath);
				}
				else if ((uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback)
				{
					HttpResponseMessage r = s_client.GetAsync(uri).Result;
					m_bytes = r.Content.ReadAsByteArrayAsync().Result;
					if (!r.IsSuccessStatusCode)
					{
						m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				else
				{
					m_error = "Could not resolve host: " + uri.Host;
				}
			}
			catch (Exception e)
			{
				m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			m_done = true;
		}

		public string url
		{
			get { return m_url; }
		}

		public bool isDone
		{
			get { return m_done; }
		}

		public float progress
		{
			get { return m_done ? 1f : 0f; }
		}

		public string error
		{
			get { return m_done ? m_error : null; }
		}

		public byte[] bytes
		{
			get { return m_done ? m_bytes : new byte[0]; }
		}

		public string text
		{
			get { return m_done ? Encoding.UTF8.GetString(m_bytes) : ""; }
		}
	}
}
