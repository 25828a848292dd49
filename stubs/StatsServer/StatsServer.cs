// Stand-in for the round-statistics server: answers the stats client's postround call on this machine, keeping each round it is sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json;

namespace StatsServer
{
	/// <summary>
	/// Listens at the service address (the client's base URI) and answers POST .../postround with
	/// {"Success": true} when the body is a round message, {"Success": false} otherwise.
	/// </summary>
	public sealed class StatsServer : IDisposable
	{
		readonly HttpListener _Listener = new HttpListener();

		/// <summary>The round messages posted so far, as the JSON members the client sent.</summary>
		public readonly List<Dictionary<string, JsonElement>> Rounds = new List<Dictionary<string, JsonElement>>();

		/// <summary>Raised with each round message as it is kept.</summary>
		public event Action<Dictionary<string, JsonElement>> RoundPosted;

		public StatsServer(string baseUri)
		{
			var uri = new Uri(baseUri);
			_Listener.Prefixes.Add(uri.GetLeftPart(UriPartial.Authority) + "/");
			_Listener.Start();
			_Listener.BeginGetContext(OnRequest, null);
		}

		void OnRequest(IAsyncResult result)
		{
			HttpListenerContext context;
			try
			{
				context = _Listener.EndGetContext(result);
				_Listener.BeginGetContext(OnRequest, null);
			}
			catch (Exception)
			{
				return;
			}

			bool success = false;
			if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath.EndsWith("/postround"))
			{
				Stream body = context.Request.InputStream;
				if ("gzip".Equals(context.Request.Headers["Content-Encoding"], StringComparison.OrdinalIgnoreCase))
					body = new GZipStream(body, CompressionMode.Decompress);
				string json = new StreamReader(body, Encoding.UTF8).ReadToEnd();
				try
				{
					var round = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(json);
					success = round != null && round.ContainsKey("UserGuid");
					if (success)
					{
						lock (Rounds) Rounds.Add(round);
						RoundPosted?.Invoke(round);
					}
				}
				catch (JsonException)
				{
				}
			}
			else
			{
				context.Response.StatusCode = 404;
			}

			byte[] answer = Encoding.UTF8.GetBytes(success ? "{\"Success\": true}" : "{\"Success\": false}");
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = answer.Length;
			context.Response.OutputStream.Write(answer, 0, answer.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			_Listener.Close();
		}
	}
}
