/*
 * Zenject installer for one game context. It binds the injected loading context, installs the
 * bundle loader bindings, then picks the ToyboxAssetLoader implementation from ToyboxSettings.
 */
using UnityEngine;
using Zenject;

namespace _Common.AssetBundles
{
	public class GameContextInstaller : MonoInstaller
	{
		[Inject] ToyboxSettings m_toyboxSettings;
		[Inject] public AssetBundleLoadingContext bundleLoadContext;

		public override void InstallBindings()
		{
			Container.BindInstance(bundleLoadContext);
			AssetBundleLoaderInstaller.Install(Container);

			if (m_toyboxSettings.loadBundlesWithLocalStorageFallForward)
			{
				Debug.Log("Local fall-forward loading mode is enabled.");
				Container.Bind<ToyboxAssetLoader>().To<LocalFallForwardToyboxAssetLoader>().AsSingle();
			}
			else
			{
				Container.Bind<ToyboxAssetLoader>().To<SimpleToyboxAssetLoader>().AsSingle();
			}

			// Every consumer except the decorator receives UserDataServiceContextDecorator as its
			// UserDataService. The decorator itself receives PlayfabUserDataService and the
			// context id, so it never resolves to itself.
			Container.BindInstance(bundleLoadContext.contextId).WhenInjectedInto<UserDataServiceContextDecorator>();
			Container.Bind<UserDataService>().To<UserDataServiceContextDecorator>().AsSingle().WhenNotInjectedInto<UserDataServiceContextDecorator>();
			Container.Bind<UserDataService>().To<PlayfabUserDataService>().AsSingle().WhenInjectedInto<UserDataServiceContextDecorator>();
		}
	}
}
