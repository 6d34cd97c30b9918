using System;
using UniRx;
using UnityEngine;

namespace _Common.AssetBundles
{
	/// <summary>
	/// Resolves remote URLs for assets based on the resource type it is,
	/// localization, platform, etc
	/// </summary>
	public abstract class ContentDownloadUrlResolver
	{
		protected readonly string _baseContentPath;

		public ContentDownloadUrlResolver(string baseContentPath)
		{
			_baseContentPath = baseContentPath;
			// Adds a trailing slash when it is missing, so "a/b" becomes "a/b/" and "a/b/" stays
			// unchanged. A null base path throws here.
			_baseContentPath += !_baseContentPath.EndsWith("/", StringComparison.InvariantCulture) ? "/" : string.Empty;
		}

		/// <summary>
		/// Resolve a url to a valid content file on the server
		/// </summary>
		/// <param name="resourceRelativePath">relative path to the resource</param>
		/// <param name="progress">optional progress callback / container to report progress</param>
		public abstract IObservable<string> ResolveUrlForResource(string resourceRelativePath, IProgress<float> progress = null);
	}
}
