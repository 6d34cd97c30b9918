using System.Linq;
using UnityEngine;

/// <summary>
/// Finds an asset by its Resources-style path (for example "Level/lv1_1" with ".txt") in the
/// content bundles that are loaded, where it stands under its project path ending in
/// "Resources/Level/lv1_1.txt". Null when no loaded bundle holds it.
/// </summary>
public static class ResourcesToAssetBundlesBridge
{
    public static T LoadFromAnyLoadedBundle<T>(string resourcesPath, string extension) where T : Object
    {
        string suffix = ("resources/" + resourcesPath + extension).ToLowerInvariant();
        foreach (AssetBundle bundle in AssetBundle.GetAllLoadedAssetBundles())
        {
            string assetName = bundle.GetAllAssetNames().FirstOrDefault(n => n.ToLowerInvariant().EndsWith(suffix));
            if (assetName != null)
            {
                return bundle.LoadAsset<T>(assetName);
            }
        }
        return null;
    }
}
