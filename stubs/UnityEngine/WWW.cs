// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through System.Net.Http on a worker task; `isDone`
// flips when the request ends, so a coroutine yielding the WWW resumes then.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		readonly List<(string name, byte[] data, string fileName, string mimeType)> m_Files = new List<(string, byte[], string, string)>();
		readonly string m_Boundary = "----UnityStandIn" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
		public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_Files.Add((fieldName, contents ?? new byte[0], fileName, mimeType));
		}

		// application/x-www-form-urlencoded, or multipart/form-data once binary data is added.
		public Dictionary<string, string> headers
		{
			get
			{
				var h = new Dictionary<string, string>();
				h["Content-Type"] = m_Files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_Boundary + "\"";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				if (m_Files.Count == 0)
				{
					var sb = new StringBuilder();
					foreach (var kv in m_Fields)
					{
						if (sb.Length > 0)
							sb.Append('&');
						sb.Append(WebUtility.UrlEncode(kv.Key)).Append('=').Append(WebUtility.UrlEncode(kv.Value));
					}
					return Encoding.UTF8.GetBytes(sb.ToString());
				}
				var body = new List<byte>();
				void Text(string s) { body.AddRange(Encoding.UTF8.GetBytes(s)); }
				foreach (var kv in m_Fields)
					Text("--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + kv.Key + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + kv.Value + "\r\n");
				foreach (var f in m_Files)
				{
					Text("--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + (f.fileName ?? f.name + ".dat") + "\"\r\nContent-Type: " + (f.mimeType ?? "application/octet-stream") + "\r\n\r\n");
					body.AddRange(f.data);
					Text("\r\n");
				}
				Text("--" + m_Boundary + "--\r\n");
				return body.ToArray();
			}
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		// Host side: seconds before a request gives up with error "Request timeout".
		public static float TimeoutSeconds = 30f;

		readonly string m_Url;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();

		public WWW(string url) : this(url, (byte[])null, (Dictionary<string, string>)null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }

		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDictionary(headers)) { }

		// POST when postData is not null, GET otherwise.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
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

		static Dictionary<string, string> ToDictionary(Hashtable headers)
		{
			if (headers == null)
				return null;
			var d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in headers)
				d[e.Key.ToString()] = e.Value == null ? string.Empty : e.Value.ToString();
			return d;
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

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
		public float uploadProgress { get { return m_Done ? 1f : 0f; } }

		// Null on success; otherwise "404 Not Found" style, or the failure's message.
		public string error { get { return m_Done ? m_Error : null; } }

		// Empty until done.
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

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

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}
}
