/*
 * Resolves resource URLs without any network call, by joining the base path, which the base class
 * ends with "/", and the relative path; each subscription emits that URL once and reports full
 * progress.
 */
using System;
using _Common.Networking;
using UniRx;
using UnityEngine;

namespace _Common.AssetBundles
{
	public class FromBaseUrlDownloadResolver : ContentDownloadUrlResolver
	{
		public FromBaseUrlDownloadResolver(string baseContentPath) : base(baseContentPath)
		{
			
		}

		public override IObservable<string> ResolveUrlForResource(string resourceRelativePath, IProgress<float> progress = null)
		{
			if (progress == null)
			{
				progress = new Progress<float>(f => { });
			}

			return Observable.Create<string>(_ =>
			{
				var output = _baseContentPath + resourceRelativePath;

				Debug.Log("Resource base URL retrieved successfully: " + output);

				progress.Report(1f);
				_.OnNext(output);
				_.OnCompleted();
				
				return Disposable.Create(() => { });
			});
		}
	}
}
