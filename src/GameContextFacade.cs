/*
 * Unity component that receives the asset loader, user data, identity and Facebook auth services
 * through Zenject injection; its nested Factory creates it from an AssetBundleLoadingContext.
 */
using UnityEngine;

using Zenject;
public class GameContextFacade : MonoBehaviour {
	[Inject] public ToyboxAssetLoader assetLoader;
	[Inject] public UserDataService userDataService;
	[Inject] public _Common.Auth.UserIdentityService userIdentityService;
	[Inject] _Common.Auth.FBProviderAuthService fbService;


    public class Factory : Zenject.Factory<_Common.AssetBundles.AssetBundleLoadingContext, GameContextFacade>
    {
    }
}
