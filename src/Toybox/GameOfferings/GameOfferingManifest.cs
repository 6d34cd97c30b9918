using UnityEngine;
using _Common.AssetBundles;

namespace Toybox.GameOfferings
{
    /// <summary>
    /// A game offered on the home panel and the bundles it is loaded from.
    /// </summary>
    public class GameOfferingManifest : ScriptableObject
    {
        public string gameTitle;
        public AssetBundleLoadingContext bundleLoadingContext;
    }
}
