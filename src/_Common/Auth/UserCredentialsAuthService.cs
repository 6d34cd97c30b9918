using System;
using PlayFab.SharedModels;
using UniRx;
using Facebook.Unity;

namespace _Common.Auth
{
    /// <summary>
    /// Signs a user on with credentials (e-mail, username and password, or a linked Facebook
    /// account) and manages the links of the account.
    /// </summary>
    public interface UserCredentialsAuthService
    {
        bool IsAuthenticated { get; }
        IObservable<bool> HasIdentifiedSignOn { get; }
        IObservable<PlayFabResultCommon> AuthenticateWithEmail(string useremail, string password);
        IObservable<PlayFabResultCommon> Signup(string useremail, string username, string password, bool requireUsernameAndEmail);
        IObservable<PlayFabResultCommon> AccountRecoveryAction(string useremail);
        IObservable<PlayFabResultCommon> LoginWithFacebookToAccount(AccessToken accessToken);
        IObservable<PlayFabResultCommon> LinkFacebookToAccount(AccessToken accessToken);
        IObservable<PlayFabResultCommon> UnlinkFacebook();
        IObservable<PlayFabResultCommon> LinkDeviceToUserAccount();
        IObservable<Unit> Logout();
    }
}
