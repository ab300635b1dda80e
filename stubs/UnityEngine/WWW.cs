// Stand-in for the Unity engine's web access and download cache (UnityEngine.WWW, WWWForm, Caching,
// Hash128). WWW does real HTTP with HttpClient on a background task; its results show only once the
// request is done, and EngineLoop.Busy counts it while it is in flight so RunUntilIdle waits for it.
// The download cache is the folder Cache/ under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var f in fields)
				{
					sb.Append(sb.Length > 0 ? "&" : "").Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		byte[] body = new byte[0];
		string err;
		Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Texture2D tex;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Interlocked.Increment(ref EngineLoop.Busy);
			Task.Run(() => Send(postData, headers));
		}

		async Task Send(byte[] postData, Dictionary<string, string> requestHeaders)
		{
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
				}
				if (requestHeaders != null)
				{
					foreach (var h in requestHeaders)
					{
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						{
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
				{
					var received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (var h in response.Headers)
					{
						received[h.Key] = string.Join(", ", h.Value);
					}
					foreach (var h in response.Content.Headers)
					{
						received[h.Key] = string.Join(", ", h.Value);
					}
					received["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					this.headers = received;
					if (!response.IsSuccessStatusCode)
					{
						err = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				err = e is OperationCanceledException ? "Aborted" : e.Message;
			}
			finally
			{
				done = true;
				Interlocked.Decrement(ref EngineLoop.Busy);
			}
		}

		public string url { get; }

		public bool isDone
		{
			get { return done; }
		}

		public override bool keepWaiting
		{
			get { return !done; }
		}

		public string error
		{
			get { return done ? err : null; }
		}

		public string text
		{
			get { return done ? Encoding.UTF8.GetString(body) : ""; }
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return done ? headers : new Dictionary<string, string>(); }
		}

		/// <summary>The downloaded image; nothing is decoded, so it is a blank texture named after the address.</summary>
		public Texture2D texture
		{
			get
			{
				// Unity's WWW makes a new Texture2D on each read of texture; this stub makes one
				// and returns it every time.
				if (tex == null)
				{
					tex = new Texture2D { name = url };
				}
				return tex;
			}
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		public void Dispose()
		{
			if (!done)
			{
				cancel.Cancel();
			}
		}
	}

	public sealed class Caching
	{
		internal static string CacheFolder
		{
			get { return Path.Combine(Application.persistentDataPath, "Cache"); }
		}

		/// <summary>Empties the download cache; false if a file in it cannot be removed.</summary>
		public static bool CleanCache()
		{
			string dir = CacheFolder;
			if (!Directory.Exists(dir))
			{
				return true;
			}
			try
			{
				foreach (string f in Directory.GetFiles(dir))
				{
					File.Delete(f);
				}
				foreach (string d in Directory.GetDirectories(dir))
				{
					Directory.Delete(d, true);
				}
				return true;
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}
	}

	public struct Hash128 : IEquatable<Hash128>
	{
		ulong hi;
		ulong lo;

		/// <summary>Reads the 32 hex digits that ToString writes.</summary>
		public static Hash128 Parse(string hashString)
		{
			string s = (hashString ?? "").PadRight(32, '0');
			ulong h, l;
			if (!ulong.TryParse(s.Substring(0, 16), System.Globalization.NumberStyles.HexNumber, null, out h)
				|| !ulong.TryParse(s.Substring(16, 16), System.Globalization.NumberStyles.HexNumber, null, out l))
			{
				return default(Hash128);
			}
			return new Hash128 { hi = h, lo = l };
		}

		public override string ToString()
		{
			return hi.ToString("x16") + lo.ToString("x16");
		}

		public bool Equals(Hash128 other)
		{
			return hi == other.hi && lo == other.lo;
		}

		public override bool Equals(object obj)
		{
			return obj is Hash128 h && Equals(h);
		}

		public override int GetHashCode()
		{
			return hi.GetHashCode() ^ lo.GetHashCode();
		}
	}
}
