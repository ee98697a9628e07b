/*
 * \file ServerRequestManager.cs
 * \brief Contains definition of ServerRequestManager class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/*! \class ServerRequestManager
 *  \brief The game server's client: each request is an HTTP POST of its parameters as a JSON object to
 *  http://<m_HostName>/<action>, made with WWW in a coroutine; the reply's JSON comes back decoded.
 *
 * The callback is called on the main thread (from the coroutine) with:
 * - (SUCCESS, reply): the decoded reply, a Hashtable or an ArrayList; JSON objects become Hashtable, arrays
 *   ArrayList, numbers double, and strings, booleans and null stay so.
 * - (-1, Hashtable): a reply carrying "error_id" is the server's refusal, handed on as it came (error_id a
 *   double, error_info its text). A request that got no usable reply gets a Hashtable made here, with a boxed
 *   uint CLT_ERROR_* in "error_id" and an English sentence in "error_info".
 *
 * Parameters added to the caller's (copied, never changed): "session_id" to every request once a session is
 * known, and to the secured ones "session_id" (possibly empty) and "device_id" (DeviceId). The session id is
 * taken from any successful reply carrying "session_id" (login, registration, session check) or set through
 * SessionId.
 *
 * The two bool arguments of SendRequest/SendSecuredRequest are not used: the callers open and close the wait
 * popup and handle errors themselves.
 *
 * NetIsAccessible sends a "ping" request at each read and waits for it on the spot (at most
 * PING_TIMEOUT_SECONDS): true when the server answered, false when m_HostName is empty, the connection is
 * refused or the wait runs out.
 */
public class ServerRequestManager : MonoBehaviour
{
	#region Constants
	public const int SUCCESS = (int)Connexion.ResultCode.SUCCESS;
	private const int FAILURE = (int)Connexion.ResultCode.FAILURE;

	// Server error id of an unknown session (GameServer's ErrorIds.SessionWrong).
	public const uint SVR_ERROR_SESSION_WRONG = 4;

	// Client-side errors (boxed uint in error_id).
	public const uint CLT_ERROR_NO_ERROR_BLOCK_FROM_SVR = 90001;	// a reply that is neither data nor an error block
	public const uint CLT_ERROR_NO_ERROR_ID_FROM_SVR = 90002;		// (LoginManager: an error block without an id)
	public const uint CLT_ERROR_NO_NET_ACCESS = 90003;				// the server could not be reached
	public const uint CLT_ERROR_SERVER_TIMEOUT = 90004;				// the server did not answer in time (WWW.TimeoutSeconds)

	private const float PING_TIMEOUT_SECONDS = 2f;
	#endregion

	#region Settings
	// The game server, "host:port" (the start sets it from its command line, tests point it at their server).
	public static string m_HostName = "127.0.0.1:8790";
	// Path of the game's icon on the server (FacebookAPI links it in its posts).
	public static string m_BloxxIcon = "/bloxx_icon.png";
	#endregion

	static ServerRequestManager m_Instance;
	string m_SessionId = string.Empty;

	public static ServerRequestManager Instance
	{
		get { return m_Instance; }
	}

	public string SessionId
	{
		get { return m_SessionId; }
		set { m_SessionId = value ?? string.Empty; }
	}

	public string DeviceId
	{
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	public bool NetIsAccessible
	{
		get { return Ping(); }
	}

	#region MonoBehaviour
	void Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Debug.Log("More than one instance of ServerRequestManager.", this);
			Destroy(this);
			return;
		}
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}
	#endregion

	#region Requests
	/*! \brief POSTs i_Action with i_Parameters (may be null) and the session id once one is known; i_Callback
	 *  (may be null) gets the result. i_Flag1/i_Flag2: see the class comment (unused). */
	public void SendRequest(string i_Action, Hashtable i_Parameters, Callback<int, object> i_Callback, bool i_Flag1, bool i_Flag2 = true)
	{
		Hashtable vParameters = Copy(i_Parameters);
		if (m_SessionId.Length > 0)
		{
			vParameters["session_id"] = m_SessionId;
		}
		StartCoroutine(DoRequest(i_Action, vParameters, i_Callback));
	}

	/*! \brief As SendRequest, with the session id (possibly empty) and the device id always added. */
	public void SendSecuredRequest(string i_Action, Hashtable i_Parameters, Callback<int, object> i_Callback, bool i_Flag1, bool i_Flag2)
	{
		Hashtable vParameters = Copy(i_Parameters);
		vParameters["session_id"] = m_SessionId;
		vParameters["device_id"] = DeviceId;
		StartCoroutine(DoRequest(i_Action, vParameters, i_Callback));
	}

	IEnumerator DoRequest(string i_Action, Hashtable i_Parameters, Callback<int, object> i_Callback)
	{
		WWW vWww = Post(i_Action, i_Parameters);
		yield return vWww;

		object vData;
		int vResult = ReadReply(vWww, out vData);
		vWww.Dispose();
		if (vResult == SUCCESS)
		{
			Hashtable vReply = vData as Hashtable;
			string vSessionId = vReply != null ? vReply["session_id"] as string : null;
			if (!string.IsNullOrEmpty(vSessionId))
			{
				m_SessionId = vSessionId;
			}
		}
		else
		{
			Hashtable vError = (Hashtable)vData;
			Debug.Log("ServerRequestManager: \"" + i_Action + "\" failed: (" + vError["error_id"] + ") " + vError["error_info"]);
		}
		if (i_Callback != null)
		{
			i_Callback(vResult, vData);
		}
	}

	static WWW Post(string i_Action, Hashtable i_Parameters)
	{
		string vJson = JsonConvert.SerializeObject(i_Parameters ?? new Hashtable(), new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
		Dictionary<string, string> vHeaders = new Dictionary<string, string>();
		vHeaders["Content-Type"] = "application/json";
		return new WWW("http://" + m_HostName + "/" + i_Action, Encoding.UTF8.GetBytes(vJson), vHeaders);
	}

	// SUCCESS with the decoded reply, or FAILURE with an error Hashtable (the server's, or a client one).
	static int ReadReply(WWW i_Www, out object o_Data)
	{
		object vReply;
		bool vDecoded = TryDecode(i_Www.text, out vReply);
		Hashtable vTable = vReply as Hashtable;
		if (vDecoded && vTable != null && vTable.ContainsKey("error_id"))
		{
			o_Data = vTable;
			return FAILURE;
		}
		if (i_Www.error == null && vDecoded && (vTable != null || vReply is ArrayList))
		{
			o_Data = vReply;
			return SUCCESS;
		}
		if (i_Www.error != null && !i_Www.responseHeaders.ContainsKey("STATUS"))
		{
			// No HTTP answer at all.
			if (i_Www.error == "Request timeout")
			{
				o_Data = ClientError(CLT_ERROR_SERVER_TIMEOUT, "The game server did not answer in time. Please try again later.");
			}
			else
			{
				o_Data = ClientError(CLT_ERROR_NO_NET_ACCESS, "The game server cannot be reached. Please check your connection.");
			}
			return FAILURE;
		}
		o_Data = ClientError(CLT_ERROR_NO_ERROR_BLOCK_FROM_SVR, "The game server's reply could not be read.");
		return FAILURE;
	}

	static Hashtable ClientError(uint i_Id, string i_Info)
	{
		Hashtable vError = new Hashtable();
		vError["error_id"] = i_Id;
		vError["error_info"] = i_Info;
		return vError;
	}

	static Hashtable Copy(Hashtable i_Parameters)
	{
		return i_Parameters != null ? new Hashtable(i_Parameters) : new Hashtable();
	}

	// A synchronous "ping": true when the server answers within PING_TIMEOUT_SECONDS.
	static bool Ping()
	{
		if (string.IsNullOrEmpty(m_HostName))
		{
			return false;
		}
		using (WWW vWww = Post("ping", null))
		{
			System.Diagnostics.Stopwatch vClock = System.Diagnostics.Stopwatch.StartNew();
			while (!vWww.isDone && vClock.Elapsed.TotalSeconds < PING_TIMEOUT_SECONDS)
			{
				Thread.Sleep(1);
			}
			if (!vWww.isDone)
			{
				return false;
			}
			object vData;
			return ReadReply(vWww, out vData) == SUCCESS;
		}
	}
	#endregion

	#region JSON
	static bool TryDecode(string i_Text, out object o_Value)
	{
		o_Value = null;
		if (string.IsNullOrEmpty(i_Text))
		{
			return false;
		}
		try
		{
			using (JsonTextReader vReader = new JsonTextReader(new StringReader(i_Text)))
			{
				vReader.DateParseHandling = DateParseHandling.None;
				vReader.FloatParseHandling = FloatParseHandling.Double;
				o_Value = ToPlain(JToken.ReadFrom(vReader));
				return true;
			}
		}
		catch (JsonException)
		{
			return false;
		}
	}

	// JSON -> Hashtable / ArrayList / double / string / bool / null, as the callers cast the replies.
	static object ToPlain(JToken i_Token)
	{
		switch (i_Token.Type)
		{
			case JTokenType.Object:
				Hashtable vTable = new Hashtable();
				foreach (JProperty vProperty in ((JObject)i_Token).Properties())
				{
					vTable[vProperty.Name] = ToPlain(vProperty.Value);
				}
				return vTable;
			case JTokenType.Array:
				ArrayList vList = new ArrayList();
				foreach (JToken vItem in (JArray)i_Token)
				{
					vList.Add(ToPlain(vItem));
				}
				return vList;
			case JTokenType.Integer:
			case JTokenType.Float:
				return (double)i_Token;
			case JTokenType.String:
				return (string)i_Token;
			case JTokenType.Boolean:
				return (bool)i_Token;
			case JTokenType.Null:
			case JTokenType.Undefined:
				return null;
			default:
				return Convert.ToString(((JValue)i_Token).Value, CultureInfo.InvariantCulture);
		}
	}
	#endregion
}
