// Stand-in for the Unity engine's WWW: real HTTP through System.Net.Http on a worker task; `isDone`
// flips when the request ends, so a coroutine yielding the WWW resumes then.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		// Host side: seconds before a request gives up with error "Request timeout".
		public static float TimeoutSeconds = 30f;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();

		// POST when postData is not null, GET otherwise.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage request;
			try
			{
				request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			}
			catch (Exception e)
			{
				m_Error = e.Message;
				m_Done = true;
				return;
			}
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (var kv in headers)
				{
					if (request.Content != null && kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(kv.Key);
						request.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
					else
						request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
				}
			m_Cancel.CancelAfter(TimeSpan.FromSeconds(TimeoutSeconds));
			Task task = Task.Run(() => Send(request));
			lock (s_InFlight)
			{
				s_InFlight.RemoveAll(t => t.IsCompleted);
				s_InFlight.Add(task);
			}
		}

		static readonly List<Task> s_InFlight = new List<Task>();

		// Player.Frame with Player.WaitForWWW: every request made so far ends before the frame starts.
		internal static void WaitForAll()
		{
			Task[] tasks;
			lock (s_InFlight)
			{
				s_InFlight.RemoveAll(t => t.IsCompleted);
				tasks = s_InFlight.ToArray();
			}
			if (tasks.Length > 0)
				Task.WaitAll(tasks, TimeSpan.FromSeconds(TimeoutSeconds + 5f));
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token).ConfigureAwait(false))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token).ConfigureAwait(false);
					// Unity 4 style: upper-case names and a STATUS line.
					var h = new Dictionary<string, string>();
					h["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var kv in response.Headers)
						h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					foreach (var kv in response.Content.Headers)
						h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					m_ResponseHeaders = h;
					m_Bytes = body;
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (OperationCanceledException)
			{
				m_Error = "Request timeout";
			}
			catch (Exception e)
			{
				m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				request.Dispose();
				m_Done = true;
			}
		}

		public bool isDone { get { return m_Done; } }

		// Null on success; otherwise "404 Not Found" style, or the failure's message.
		public string error { get { return m_Done ? m_Error : null; } }

		public string text
		{
			get
			{
				if (!m_Done)
					return string.Empty;
				byte[] b = m_Bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		public Dictionary<string, string> responseHeaders { get { return m_Done ? m_ResponseHeaders : new Dictionary<string, string>(); } }

		public void Dispose()
		{
			if (!m_Done)
				m_Cancel.Cancel();
		}
	}
}
