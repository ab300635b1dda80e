// Pending pieces the server issue needed before the parts that own them were merged; the lead
// reconciles them at merge.
// - Stand-in for the Unity engine (UnityEngine.WWW): a real HTTP request with HttpClient, yield-able,
//   counted in EngineLoop.Busy while in flight. Each frame that waits on it waits up to 50 ms of real
//   time for the answer, so a loopback request ends within a frame or two of game time.
// - Namespaces of outside libraries that src/FFOAPI only imports (SBJson, Prime31's p31.rk.json): no
//   type of theirs is used, so each holds only a marker.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly ManualResetEventSlim finished = new ManualResetEventSlim();
		byte[] received = new byte[0];

		public string url { get; private set; }
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; }

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			responseHeaders = new Dictionary<string, string>();
			var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
			}
			foreach (var h in headers ?? new Dictionary<string, string>())
			{
				if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
				{
					request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			Interlocked.Increment(ref EngineLoop.Busy);
			Task.Run(() => Send(request));
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					received = await response.Content.ReadAsByteArrayAsync();
					var status = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					responseHeaders["STATUS"] = status;
					foreach (var h in response.Headers.Concat(response.Content.Headers))
					{
						responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					}
					if (!response.IsSuccessStatusCode)
					{
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				finished.Set();
				Interlocked.Decrement(ref EngineLoop.Busy);
			}
		}

		public bool isDone
		{
			get { return finished.IsSet; }
		}

		public byte[] bytes
		{
			get { return received; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(received); }
		}

		public override bool keepWaiting
		{
			get { return !finished.Wait(50); }
		}

		public void Dispose()
		{
		}
	}
}

namespace SBJson
{
	internal static class PendingServerMarker
	{
	}
}

namespace p31.rk.json
{
	internal static class PendingServerMarker
	{
	}
}
