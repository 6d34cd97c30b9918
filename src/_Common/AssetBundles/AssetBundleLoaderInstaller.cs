/*
 * Registers the Zenject bindings for creating asset-bundle and manifest loaders. When the settings
 * ask for local storage fall-forward, two id-tagged factories are bound, "streamingassets" and
 * "playfabcdn", each resolved from its own subcontainer so the local and remote setups can bind
 * conflicting values side by side. Otherwise the remote setup is installed straight into this
 * container. Both setups share the same loader factory bindings and differ only in URL resolver,
 * base path and cache flag.
 */
using _Common;
using _Common.AssetBundles;
using _Common.Pooling;
using _Common.Tweaks;
using UnityEngine;
using Zenject;

namespace _Common.AssetBundles
{
public class AssetBundleLoaderInstaller : Installer<AssetBundleLoaderInstaller>
{
	[Inject]
	protected AssetBundleLoadingContext ctx;
    [Inject]
    ToyboxSettings m_toyboxSettings;
	public AssetBundleLoaderInstaller()
	{
	}

	public override void InstallBindings()
	{
		if (m_toyboxSettings.loadBundlesWithLocalStorageFallForward)
		{
			Container.BindFactory<string, AssetBundleLoader, AssetBundleLoader.Factory>()
				.WithId("streamingassets")
				.FromIFactoryResolve("streamingassets");
			
			// Singleton subcontainer built by InstallLocalBundleLoader; the factory bound above
			// with the same id resolves through it.
			Container.Bind<IFactory<string, AssetBundleLoader>>()
				.WithId("streamingassets")
				.FromSubContainerResolve()
				.ByMethod(InstallLocalBundleLoader)
				.AsSingle();
			
			
			Container.BindFactory<string, AssetBundleLoader, AssetBundleLoader.Factory>()
				.WithId("playfabcdn")
				.FromIFactoryResolve("playfabcdn");
			Container.Bind<IFactory<string, AssetBundleLoader>>()
				.WithId("playfabcdn")
				.FromSubContainerResolve()
				.ByMethod(InstallRemoteBundleLoader)
				.AsSingle();
		}
		else
		{
			InstallRemoteBundleLoader(Container);
		}
	}

	void InstallRemoteBundleLoader(DiContainer subContainer)
	{
		subContainer.BindInstance(ctx.BundlePathKey)
			.WhenInjectedInto<PlayfabContentDownloadUrlResolver>();
		
		// Caching for remote bundles follows the settings flag.
		subContainer.BindInstance(m_toyboxSettings.assetBundleCachingEnabled)
			.WithId("shouldUseAssetBundleCache")
			.WhenInjectedInto<AssetBundleLoader>()
		;
		
		subContainer.Bind<ContentDownloadUrlResolver>()
			.To<PlayfabContentDownloadUrlResolver>()
			.AsSingle()
			;
		
		CommonAssetLoaderFactorySubcontainerBindings(subContainer);
	}
	
	void InstallLocalBundleLoader(DiContainer subContainer)
	{
		// Bundles are read from StreamingAssets under the context's bundle path key, e.g.
		// "<streaming path>/bundles/ui/Android/".
		var localUrl = string.Format("{0}/{1}", Utility.GetStreamingAssetsPath(), ctx.BundlePathKey);
		subContainer.BindInstance(localUrl)
			.WhenInjectedInto<FromBaseUrlDownloadResolver>()
			;
			
		// Local files are always loaded with caching off, whatever the setting.
		subContainer.BindInstance(false)
			.WithId("shouldUseAssetBundleCache")
			.WhenInjectedInto<AssetBundleLoader>()
			;
		
		subContainer.Bind<ContentDownloadUrlResolver>()
			.To<FromBaseUrlDownloadResolver>()
			.AsSingle()
			;
		
		CommonAssetLoaderFactorySubcontainerBindings(subContainer);
	}
	
	void CommonAssetLoaderFactorySubcontainerBindings(DiContainer dic)
	{
		dic.BindInstance(m_toyboxSettings.bundleManifestUpdateMinGuardTime)
			.WithId("bundleManifestUpdateMinGuardTime")
			.WhenInjectedInto<ManifestBundleLoader>();
		
		dic.BindFactory<string, ManifestBundleLoader, ManifestBundleLoader.Factory>()
			.FromIFactoryResolve();
		
		// Both loader factories resolve through a single CachingFactory per container.
		dic.Bind<IFactory<string, ManifestBundleLoader>>()
			.To<CachingFactory<string, ManifestBundleLoader>>()
			.AsSingle()
			;
		
		dic.BindFactory<string, AssetBundleLoader, AssetBundleLoader.Factory>()
			.FromIFactoryResolve();
		
		dic.Bind<IFactory<string,AssetBundleLoader>>()
			.To<CachingFactory<string,AssetBundleLoader>>()
			.AsSingle()
			;
	}
}
}
