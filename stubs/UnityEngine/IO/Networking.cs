// Stand-in for UnityEngine.Networking: UnityWebRequest and its handlers. Real HTTP, but only to this machine;
// any other host is logged and answered with a network error, without a lookup.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

// The game imports this namespace without using it; a namespace exists in an assembly only through a type.
namespace UnityEngine.Networking.Types { public enum NetworkID : ulong { Invalid = ulong.MaxValue } }

namespace UnityEngine.Networking
{
	internal sealed class WebResponse
	{
		public long code;
		public byte[] data = new byte[0];
		public string error;
		public bool networkError;
		public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public static WebResponse Fail(string error) => new WebResponse { error = error, networkError = true };
	}

	internal static class WebIO
	{
		// No proxy and no redirects, so nothing is sent past this machine.
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(30) };

		/// <summary>
		/// Requests here time out after 30 seconds, whereas Unity's default timeout of 0 waits
		/// without limit.
		/// </summary>
		internal static Task<WebResponse> Send(string method, string url, CancellationToken cancel)
		{
			EngineHost.Print("[http] " + method + " " + url);
			if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) return Task.FromResult(WebResponse.Fail("Cannot resolve destination host"));
			if (uri.IsFile) return Task.FromResult(File.Exists(uri.LocalPath) ? new WebResponse { code = 200, data = File.ReadAllBytes(uri.LocalPath) } : WebResponse.Fail("Cannot connect to destination host"));
			string host = uri.Host.ToLowerInvariant();
			if ((uri.Scheme != "http" && uri.Scheme != "https") || (host != "localhost" && host != "127.0.0.1" && host != "[::1]")
				|| Application.internetReachability == NetworkReachability.NotReachable)
				return Task.FromResult(WebResponse.Fail("Cannot resolve destination host"));
			return Task.Run(async () =>
			{
				try
				{
					using (var msg = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), uri), cancel))
					{
						var r = new WebResponse { code = (long)msg.StatusCode, data = await msg.Content.ReadAsByteArrayAsync() };
						foreach (var h in msg.Headers.Concat(msg.Content.Headers)) r.headers[h.Key] = string.Join(", ", h.Value);
						if (r.code >= 400) r.error = "HTTP/1.1 " + r.code + " " + msg.ReasonPhrase;
						return r;
					}
				}
				catch (OperationCanceledException) { return WebResponse.Fail(cancel.IsCancellationRequested ? "Request aborted" : "Request timeout"); }
				catch (HttpRequestException) { return WebResponse.Fail("Cannot connect to destination host"); }
			});
		}
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		Task<WebResponse> task;
		WebResponse response;
		CancellationTokenSource cancel;
		int sentFrame;

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };

		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
			sentFrame = Time.frameCount;
			cancel = new CancellationTokenSource();
			task = downloadHandler is DownloadHandlerAssetBundle ab && Caching.IsVersionCached(url, ab.hash)
				? Task.FromResult(new WebResponse { code = 200, data = File.ReadAllBytes(Caching.DataFile(url, ab.hash)) })
				: WebIO.Send(method, url, cancel.Token);
			return new UnityWebRequestAsyncOperation(this);
		}

		// A request ends on a frame after it was sent; from then on the host waits for the local server's answer.
		internal bool Poll()
		{
			if (response != null) return true;
			if (task == null || (!task.IsCompleted && Time.frameCount <= sentFrame)) return false;
			try { task.Wait(); response = task.Result; } catch (AggregateException e) { response = WebResponse.Fail(e.InnerException?.Message ?? "Unknown Error"); }
			downloadHandler?.Receive(this, response.data);
			return true;
		}

		WebResponse R => Poll() ? response : null;
		public bool isDone => Poll();
		public bool isNetworkError => R?.networkError ?? false;
		public bool isHttpError => !isNetworkError && responseCode >= 400;
		public string error => R?.error;
		public long responseCode => R?.code ?? -1;
		public string GetResponseHeader(string name) => R != null && response.headers.TryGetValue(name, out var v) ? v : null;

		public void Abort()
		{
			cancel?.Cancel();
			if (response == null && task != null) { response = WebResponse.Fail("Request aborted"); downloadHandler?.Receive(this, null); }
		}

		public void Dispose()
		{
			if (response == null) Abort();
			if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
		public UnityWebRequest webRequest { get; }
		public override bool isDone { get { if (webRequest.isDone) Complete(); return base.isDone; } }
		/// <summary>
		/// Progress is only 0 or 1, whereas Unity reports values in between while a download runs.
		/// </summary>
		public override float progress => isDone ? 1f : 0f;
	}

	public class DownloadHandler : IDisposable
	{
		protected byte[] bytes;
		internal virtual void Receive(UnityWebRequest request, byte[] data) { bytes = data; }
		public bool isDone => bytes != null;
		public byte[] data => bytes;
		public string text => bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
		public virtual void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		internal readonly Hash128 hash;
		AssetBundle bundle;

		/// <summary>
		/// The url and crc are ignored, so no CRC check is made; Unity fails a download whose data
		/// does not match a nonzero crc.
		/// </summary>
		public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { this.hash = hash; }

		/// <summary>
		/// Unlike the base handler, this keeps no bytes, so isDone stays false and data stays null,
		/// whereas Unity's handler reports done once the bundle has arrived.
		/// </summary>
		internal override void Receive(UnityWebRequest request, byte[] data)
		{
			if (data == null || request.isNetworkError || request.isHttpError) return;
			bundle = AssetBundle.Open(data, Caching.BundleName(request.url));
			if (bundle != null && hash.isValid && !Caching.IsVersionCached(request.url, hash))
			{
				var file = Caching.DataFile(request.url, hash);
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllBytes(file, data);
			}
		}

		public AssetBundle assetBundle => bundle;
		public static AssetBundle GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
	}

	public static class UnityWebRequestAssetBundle
	{
		public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc = 0) =>
			new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerAssetBundle(uri, hash, crc) };
		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => GetAssetBundle(uri, new Hash128(0, 0, 0, version), crc);
	}
}
