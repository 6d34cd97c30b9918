/*
 * Defines a parameterless Zenject signal that AssetBundlesSignalsInstaller declares in the
 * container.
 */
using Zenject;

namespace _Common.AssetBundles
{
	public class UnloadAllAssetBundlesSignal : Signal<UnloadAllAssetBundlesSignal>
	{
		public UnloadAllAssetBundlesSignal()
		{
		}
	}
}
