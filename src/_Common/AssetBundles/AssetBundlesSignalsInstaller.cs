/*
 * Declares UnloadAllAssetBundlesSignal in the container so code can fire and subscribe to it.
 */
using Zenject;

namespace _Common.AssetBundles
{
	public class AssetBundlesSignalsInstaller : Installer<AssetBundlesSignalsInstaller>
	{
		public AssetBundlesSignalsInstaller()
		{
		}

		public override void InstallBindings()
		{
			Container.DeclareSignal<UnloadAllAssetBundlesSignal>();
		}
	}
}
