using System;
using UnityEngine;
using UnityEngine.Networking;

namespace _Common.Networking
{
	/// <summary>
	/// A web request as the loaders use it: send, poll until done, then read the error or the text.
	/// </summary>
	public abstract class WebRequestWrapper : IDisposable
	{
		public abstract void Send();
		public abstract bool isDone { get; }
		public abstract float downloadProgress { get; }
		public abstract string error { get; }
		public abstract string text { get; }
		public abstract void Dispose();
	}

	public class UnityWebRequestWrapper : WebRequestWrapper
	{
		readonly UnityWebRequest request;

		public UnityWebRequestWrapper(UnityWebRequest request)
		{
			this.request = request;
		}

		public override void Send()
		{
			request.SendWebRequest();
		}

		public override bool isDone { get { return request.isDone; } }
		public override float downloadProgress { get { return request.downloadProgress; } }
		public override string error { get { return request.error; } }
		public override string text { get { return request.downloadHandler.text; } }

		/// <summary>
		/// The bundle an asset bundle request received.
		/// </summary>
		public AssetBundle assetbundle { get { return DownloadHandlerAssetBundle.GetContent(request); } }

		public override void Dispose()
		{
			request.Dispose();
		}
	}
}
