// Stand-in for the Unity engine (UnityEngine.dll): WWW (real HTTP GET and form POST through
// HttpClient, run in the background; isDone flips when it completes, a server's answer no earlier than
// the frame after the request), Caching and Network.player.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : IDisposable {
		static readonly HttpClient s_Http = new HttpClient();
		readonly string m_Url;
		volatile bool m_Done;
		readonly int m_Frame = int.MinValue;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		long m_Received, m_Length;

		// A GET of url, run in the background.
		public WWW(string url) : this(url, null) { }

		// A POST of postData (a url-encoded form) when it is not null, run in the background.
		public WWW(string url, byte[] postData) {
			m_Url = url;
			HttpRequestMessage req;
			try {
				req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, ToUri(url));
			} catch (Exception e) {
				m_Error = e.Message;
				m_Done = true;
				return;
			}
			if (postData != null) {
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			// A server's answer comes over the network, later than the code that follows the request
			// (a local file may be read at once).
			if (!req.RequestUri.IsFile) m_Frame = Loop.s_Frame;
			Task.Run(() => Run(req));
		}

		static Uri ToUri(string url) {
			Uri u;
			if (Uri.TryCreate(url, UriKind.Absolute, out u)) return u;
			throw new ArgumentException("Invalid URL: " + url);
		}

		async Task Run(HttpRequestMessage req) {
			try {
				if (req.RequestUri.IsFile) {
					m_Bytes = await System.IO.File.ReadAllBytesAsync(req.RequestUri.LocalPath);
				} else {
					using (HttpResponseMessage resp = await s_Http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead)) {
						m_Length = resp.Content.Headers.ContentLength ?? 0;
						using (System.IO.Stream s = await resp.Content.ReadAsStreamAsync()) {
							System.IO.MemoryStream ms = new System.IO.MemoryStream();
							byte[] buf = new byte[16384];
							int n;
							while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0) {
								ms.Write(buf, 0, n);
								m_Received += n;
							}
							m_Bytes = ms.ToArray();
						}
						if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
			} finally {
				m_Received = m_Bytes.Length;
				m_Done = true;
			}
		}

		// A download meant to give an asset bundle: bundles are not rebuilt, so it holds none.
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done && Loop.s_Frame > m_Frame; } }
		public float progress { get { return isDone ? 1f : m_Length > 0 ? (float)m_Received / m_Length : 0f; } }
		public int bytesDownloaded { get { return (int)m_Received; } }
		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
		public AssetBundle assetBundle { get { return null; } }
		public void Dispose() { }
	}

	// Nothing is cached: bundles are never kept.
	public static class Caching {
		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, int version) { return false; }
	}

	public struct NetworkPlayer {
		public string ipAddress {
			get {
				try {
					foreach (IPAddress a in Dns.GetHostAddresses(Dns.GetHostName()))
						if (a.AddressFamily == AddressFamily.InterNetwork) return a.ToString();
				} catch (SocketException) { }
				return "127.0.0.1";
			}
		}
	}

	public class Network {
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
	}
}
