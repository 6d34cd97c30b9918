using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace _Common.Ads
{
	/// <summary>
	/// Shows the ads between games.
	/// </summary>
	public class AdsIntegrationManager
	{
		public const string NonRewardedVideoPlacement = "video";

		/// <summary>
		/// Shows a skippable video when one is ready; onFinished (may be null) is told whether one
		/// was shown.
		/// </summary>
		public void ShowNonRewardedVideo(Action<bool> onFinished)
		{
			if (!Advertisement.IsReady(NonRewardedVideoPlacement))
			{
				Debug.Log("No video ad ready to show.");
				if (onFinished != null)
				{
					onFinished(false);
				}
				return;
			}
			Advertisement.Show(NonRewardedVideoPlacement, new ShowOptions
			{
				resultCallback = result =>
				{
					if (onFinished != null)
					{
						onFinished(result != ShowResult.Failed);
					}
				}
			});
		}
	}
}
