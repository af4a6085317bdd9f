// Stand-in for UnityEngine: WWW, the old download object, on top of the UnityWebRequest stand-in.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest request;
		AssetBundle bundle;

		public WWW(string url)
		{
			request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
			request.SendWebRequest();
		}

		public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);

		public string url => request.url;
		public bool isDone => request.isDone;
		public override bool keepWaiting => !isDone;
		/// <summary>
		/// Progress is only 0 or 1, whereas Unity reports values in between while downloading.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
		public string error => request.error;
		public byte[] bytes => isDone ? request.downloadHandler.data ?? new byte[0] : new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public AssetBundle assetBundle => bundle ?? (bundle = isDone && error == null ? AssetBundle.Open(bytes, Caching.BundleName(url)) : null);
		public void Dispose() => request.Dispose();
	}
}
