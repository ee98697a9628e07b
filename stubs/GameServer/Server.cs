// Stand-in for the game's server: the HTTP side. Each action is a POST to http://127.0.0.1:<port>/<action> with a
// JSON object of parameters; the reply is JSON, { "error_id", "error_info" } for a refused request.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public enum ServerStatus { Running, Stopped }

	/// <summary>
	/// Host side: <c>Server.Start(port)</c> listens on 127.0.0.1 (port 0: a free port) until <c>Stop()</c>.
	/// Requests are answered one at a time on the server's own thread.
	/// </summary>
	public sealed class Server : IDisposable
	{
		static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly HttpListener m_Listener;
		readonly Thread m_Thread;
		readonly Actions m_Actions;
		volatile ServerStatus m_Status = ServerStatus.Running;

		public int Port { get; private set; }
		// The game's ServerRequestManager.m_HostName for this server.
		public string HostName { get { return "127.0.0.1:" + Port; } }
		public ServerStatus Status { get { return m_Status; } }
		// The server's memory (accounts, sessions, ...) and its settings.
		public GameState State { get; private set; }
		// Host side: when true, each request and its reply's size are written to the console.
		public bool Echo;

		Server(HttpListener i_Listener, int i_Port, GameState i_State)
		{
			m_Listener = i_Listener;
			Port = i_Port;
			State = i_State;
			m_Actions = new Actions(i_State);
			m_Thread = new Thread(Loop) { IsBackground = true, Name = "GameServer:" + i_Port };
			m_Thread.Start();
		}

		/// <summary>Listens on 127.0.0.1:i_Port (0: a free port) with the given state (null: a new one).</summary>
		public static Server Start(int i_Port = 0, GameState i_State = null)
		{
			GameState vState = i_State ?? new GameState();
			for (int vAttempt = 0; ; vAttempt++)
			{
				int vPort = i_Port != 0 ? i_Port : FreePort();
				HttpListener vListener = new HttpListener();
				vListener.Prefixes.Add("http://127.0.0.1:" + vPort + "/");
				try
				{
					vListener.Start();
					return new Server(vListener, vPort, vState);
				}
				catch (HttpListenerException)
				{
					vListener.Close();
					// A free port taken in between: try another one.
					if (i_Port != 0 || vAttempt >= 5)
						throw;
				}
			}
		}

		/// <summary>Stops listening; requests made afterwards fail to connect.</summary>
		public void Stop()
		{
			if (m_Status == ServerStatus.Stopped)
				return;
			m_Status = ServerStatus.Stopped;
			try
			{
				m_Listener.Stop();
				m_Listener.Close();
			}
			catch (ObjectDisposedException)
			{
			}
			if (Thread.CurrentThread != m_Thread)
				m_Thread.Join(2000);
		}

		public void Dispose()
		{
			Stop();
		}

		static int FreePort()
		{
			TcpListener vProbe = new TcpListener(IPAddress.Loopback, 0);
			vProbe.Start();
			int vPort = ((IPEndPoint)vProbe.LocalEndpoint).Port;
			vProbe.Stop();
			return vPort;
		}

		void Loop()
		{
			while (m_Status == ServerStatus.Running)
			{
				HttpListenerContext vContext;
				try
				{
					vContext = m_Listener.GetContext();
				}
				catch (Exception)
				{
					// The listener was stopped.
					break;
				}
				try
				{
					Answer(vContext);
				}
				catch (Exception vError)
				{
					Console.Error.WriteLine("GameServer: " + vError.Message);
					try { vContext.Response.Abort(); } catch (Exception) { }
				}
			}
		}

		void Answer(HttpListenerContext i_Context)
		{
			string vAction = i_Context.Request.Url.AbsolutePath.Trim('/');
			int vStatus = 200;
			object vReply;
			try
			{
				vReply = m_Actions.Run(vAction, ReadParams(i_Context.Request));
			}
			catch (ServerError vError)
			{
				vStatus = vError.HttpStatus;
				vReply = ErrorReply(vError.Id, vError.Info);
			}
			catch (Exception vError)
			{
				vStatus = 500;
				vReply = ErrorReply(ErrorIds.BadRequest, "The server failed to answer: " + vError.Message);
			}
			byte[] vBody = JsonSerializer.SerializeToUtf8Bytes(vReply, s_JsonOptions);
			if (Echo)
				Console.WriteLine("GameServer: /" + vAction + " -> " + vStatus + " " + Encoding.UTF8.GetString(vBody));
			HttpListenerResponse vResponse = i_Context.Response;
			vResponse.StatusCode = vStatus;
			vResponse.ContentType = "application/json; charset=utf-8";
			vResponse.ContentLength64 = vBody.Length;
			vResponse.OutputStream.Write(vBody, 0, vBody.Length);
			vResponse.OutputStream.Close();
		}

		// The posted JSON object; an empty body is no parameters.
		static Params ReadParams(HttpListenerRequest i_Request)
		{
			string vText;
			using (StreamReader vReader = new StreamReader(i_Request.InputStream, Encoding.UTF8))
			{
				vText = vReader.ReadToEnd();
			}
			if (vText.Trim().Length == 0)
				return Params.Empty;
			try
			{
				using (JsonDocument vDocument = JsonDocument.Parse(vText))
				{
					if (vDocument.RootElement.ValueKind != JsonValueKind.Object)
						throw new ServerError(ErrorIds.BadRequest, "The request's parameters must be a JSON object.", 400);
					return new Params(vDocument.RootElement.Clone());
				}
			}
			catch (JsonException)
			{
				throw new ServerError(ErrorIds.BadRequest, "The request's parameters are not valid JSON.", 400);
			}
		}

		static object ErrorReply(int i_Id, string i_Info)
		{
			return new System.Collections.Generic.Dictionary<string, object> { { "error_id", i_Id }, { "error_info", i_Info } };
		}
	}
}
