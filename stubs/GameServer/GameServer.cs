// Stand-in for the game's server: answers every request that HttpLitJsonRequest sends. A request is
// a POST to /api/<name> with a JSON body of its parameters and the session id ("sid"); the answer
// is the FFOAPI.*Return of that request as JSON, computed by the Api method of the same name from
// the request, the per-user state (ServerState) and the master data (MasterData). A refused request
// is answered with an HTTP error and {"app_error_code", "error_detail"}.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using LitJson;

namespace GameServerStandIn
{
	public class GameServer
	{
		/// <summary>Port when GAME_SERVER_PORT is not set; FFO_ServerAddress's default address uses it.</summary>
		public const int DefaultPort = 8085;

		readonly HttpListener listener = new HttpListener();
		public ServerState State { get; private set; }
		public int Port { get; private set; }

		public GameServer(ServerState state)
		{
			State = state;
		}

		public void Start(int port)
		{
			Port = port;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(Listen);
		}

		public void Stop()
		{
			if (listener.IsListening)
			{
				listener.Close();
			}
		}

		async Task Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				Answer(context);
			}
		}

		void Answer(HttpListenerContext context)
		{
			int status = 200;
			string json;
			try
			{
				string path = context.Request.Url.AbsolutePath;
				if (!path.StartsWith("/api/") || context.Request.HttpMethod != "POST")
				{
					throw new ApiError(404, ApiError.UnknownRequest, path);
				}
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
				json = JsonMapper.ToJson(Handle(path.Substring("/api/".Length), body));
			}
			catch (ApiError e)
			{
				status = e.Status;
				json = ErrorJson(e.Code, e.Message);
			}
			catch (Exception e)
			{
				status = 500;
				json = ErrorJson(ApiError.ServerFault, e.Message);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(json);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		static string ErrorJson(string code, string detail)
		{
			var error = new JsonData();
			error["app_error_code"] = code;
			error["error_detail"] = detail;
			return error.ToJson();
		}

		/// <summary>Answers one request: the Api method named as the request, under the state's lock.</summary>
		public object Handle(string name, string body)
		{
			MethodInfo method = typeof(Api).GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
			if (method == null)
			{
				throw new ApiError(404, ApiError.UnknownRequest, name);
			}
			JsonData args = string.IsNullOrEmpty(body) ? new JsonData() : JsonMapper.ToObject(body);
			lock (State)
			{
				string sid = args.IsObject && args.ContainsKey("sid") && args["sid"] != null ? (string)args["sid"] : null;
				UserState user = State.UserOfSession(sid);
				if (user == null && method.GetCustomAttribute<NoSessionAttribute>() == null)
				{
					throw new ApiError(401, ApiError.InvalidSession, "no valid session");
				}
				object answer;
				try
				{
					answer = method.Invoke(new Api(State, user, new Args(args)), null);
				}
				catch (TargetInvocationException e)
				{
					throw e.InnerException;
				}
				// The answer carries the request's session, unless it made one of its own (a login).
				var session = answer as FFOAPI.IFFOSession;
				if (session != null && user != null && session.sid == null)
				{
					session.sid = sid;
				}
				return answer;
			}
		}
	}

	/// <summary>A request the server refuses.</summary>
	public class ApiError : Exception
	{
		public const string InvalidSession = "1001";
		public const string BadRequest = "1002";
		public const string UnknownRequest = "1003";
		public const string ServerFault = "1004";

		public int Status { get; private set; }
		public string Code { get; private set; }

		public ApiError(int status, string code, string detail) : base(detail)
		{
			Status = status;
			Code = code;
		}

		/// <summary>The request names something the user doesn't have or can't do.</summary>
		public static ApiError Refused(string detail)
		{
			return new ApiError(400, BadRequest, detail);
		}
	}

	/// <summary>Marks the requests answered without a session (before login, the tutorial).</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class NoSessionAttribute : Attribute
	{
	}
}
