using UnityEngine;
using Zenject;
using _Common;
using _Common.Ads;
using _Common.AssetBundles;
using _Common.Auth;
using _Common.Logging;
using _Common.Networking;
using _Common.UI;
using _Common._Analytics;
using _Common._GameObject;
using Toybox;
using Toybox.GameOfferings;

/// <summary>
/// The app's composition root, installed in the project context: the settings, the app services
/// and every signal and account installer, so that scene and game contexts see them.
/// </summary>
public class ToyboxAppInstaller : MonoInstaller
{
	public ToyboxSettings settings;

	/// <summary>A GameObjectContext with GameContextInstaller and a bound GameContextFacade.</summary>
	public GameObject gameContextPrefab;

	public override void InstallBindings()
	{
		Container.BindInstance(settings);

		LoggingSignalsInstaller.Install(Container);
		LoggingBindings.Install(Container);
		AuthStatusSignalsInstaller.Install(Container);
		UISignalsInstaller.Install(Container);
		NetworkStatusSignalsInstaller.Install(Container);
		AssetBundlesSignalsInstaller.Install(Container);
		InternetReachabilityVerifierInstaller.Install(Container);
		ToyboxUserAccountBindingsInstaller.Install(Container);

		Container.Bind<EventManager>().AsSingle();
		Container.Bind<ToyboxAppLoader>().AsSingle();
		Container.Bind<AssetBundleCacheProvider>().AsSingle();
		Container.BindInterfacesAndSelfTo<ContextDontDestroyOnLoadObjectManager>().AsSingle();
		Container.Bind<OfferingMaintainer>().AsSingle();
		Container.Bind<GameSessionDurationTracker>().AsSingle();
		Container.Bind<AdsIntegrationManager>().AsSingle();
		Container.BindFactory<AssetBundleLoadingContext, GameContextFacade, GameContextFacade.Factory>()
			.FromSubContainerResolve()
			.ByNewPrefab(gameContextPrefab);
	}
}
