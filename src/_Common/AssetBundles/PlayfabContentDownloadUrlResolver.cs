using System;
using UniRx;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using _Common.Conditioning;
using _Common.Networking;
using _Common.Tweaks;

namespace _Common.AssetBundles
{
	/// <summary>
	/// Resolves remote URLs for assets based on the resource type it is,
	/// localization, platform, etc
	/// </summary>
	public class PlayfabContentDownloadUrlResolver : ContentDownloadUrlResolver

	{
		[Zenject.Inject]
		private ToyboxSettings m_toyboxSettings;
		
		[Zenject.Inject]
		InternetReachabilityVerifier networkStatus;

		public PlayfabContentDownloadUrlResolver(string baseContentPath) : base(baseContentPath)
		{
		}

		/// <summary>
		/// Resolve a url to a valid content file on the server
		/// </summary>
		/// <param name="resourceRelativePath">relative path to the resource</param>
		/// <param name="progress">optional progress callback / container to report progress</param>
		public override IObservable<string> ResolveUrlForResource(string resourceRelativePath, IProgress<float> progress = null)
		{
			if (progress == null)
			{
				progress = new Progress<float>(f =>
				{
				});
			}

			// fake report progress
            var time = Time.time;
			// Simulated progress that starts when this method is called, not when the result is
			// subscribed. It ticks every 128 ms until the result's subscription ends.
			var ticker = Observable.Interval(TimeSpan.FromMilliseconds(128)).Subscribe(l =>
			{
				var progressVal = Mathf.Clamp01((Time.time - time) / 1f);
				// An ease-in over one second: after 0.5 s the value is 1 - cos(π/4), about 0.29,
				// and it reaches 1 at 1 s.
				progressVal = 1f - Mathf.Cos(progressVal * Mathf.PI * .5f);

				progress.Report(progressVal);
			});

			var wrapper = Observable.Create<string>(_ =>
			{
				if (ReachabilityStatusMethods.IsReachableStatus(networkStatus.status.FromIRVStatus()))
				{
					if (PlayFabClientAPI.IsClientLoggedIn())
					{
						// The PlayFab content key is the base path plus the relative path, for
						// example "<base>/<ctx>/<platform>/m/h/m".
						PlayFabClientAPI.GetContentDownloadUrl(new GetContentDownloadUrlRequest()
						{
							Key = _baseContentPath + resourceRelativePath,
							HttpMethod = "GET",
							ThruCDN = m_toyboxSettings.thruCdn
						}, getContentResult =>
						{
							Debug.Log("Playfab content download base URL retrieved successfully: " + getContentResult.URL);

							progress.Report(1f);
							_.OnNext(getContentResult.URL);
							_.OnCompleted();
						}, error =>
						{
							Debug.LogError("Couldn't retrieve content download base URL from Playfab: " + resourceRelativePath);
							Debug.LogError(error);
                            
                            _.OnError(new Exception(error.GenerateErrorReport()));
                            _.OnCompleted();
						});
					}
					else
					{
                        Debug.Log("Playfab content download URL couldn't be loaded: playfab not logged in.");
                        progress.Report(1f);
                        // Not being logged in is reported as an error, so the loader falls back to
                        // a cached hash where it has one.
                        _.OnError(new Exception("Playfab content download URL couldn't be loaded: playfab not logged in."));
                        _.OnCompleted();
					}
				}
				else
				{
                    Debug.Log("Playfab content download URL couldn't be loaded: network not reachable.");
                    progress.Report(1f);
                    // When the network is unreachable, the raw content key is emitted as the URL,
                    // with no error.
                    _.OnNext(_baseContentPath + resourceRelativePath);
                    _.OnCompleted();
				}
				
				return ticker;
			});

			return wrapper;
		}
	}
}
