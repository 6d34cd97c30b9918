/*
 * Combines three injected providers (anonymous, user credentials and an external Facebook
 * provider) into one set of login, linking and logout operations. Most operations forward to a
 * single provider. Facebook login, unlinking and logout chain or join several providers'
 * observables. Account info is read straight from PlayFab through a coroutine wrapped by
 * Observable.FromCoroutine, so each subscription sends a new request.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.SharedModels;
using System;
using System.Collections;
using UniRx;
using Zenject;

using Facebook.Unity;

namespace _Common.Auth
{
    public class UserIdentityService
    {
        [Inject]
        private AnonymousAuthService anonymousAuthProvider;
        [Inject]
        private UserCredentialsAuthService userCredentialsAuthProvider;
        [Inject]
        private ExtProviderAuthService facebookAuthProvider;

		public bool IsLoggedOn
		{
            // True if any one provider reports itself authenticated; for the credentials provider,
            // that needs its identified-sign-on check to have succeeded.
            get { return anonymousAuthProvider.IsAuthenticated || facebookAuthProvider.IsAuthenticated || userCredentialsAuthProvider.IsAuthenticated; }
		}

        public IObservable<bool> HasIdentifiedSignOn
        {
            get { return userCredentialsAuthProvider.HasIdentifiedSignOn; }
        }

        public IObservable<bool> HasUsernameEmailPassword
        {
            // Sends a fresh account-info request per subscription; the result is true only when
            // both the username and the private email are non-empty.
            get { return UserAccountInfo.Select(uai => !string.IsNullOrEmpty(uai.Username) && !string.IsNullOrEmpty(uai.PrivateInfo.Email)); }
        }

		public IObservable<UserAccountInfo> UserAccountInfo
		{
			get { return Observable.FromCoroutine<UserAccountInfo>((observer, cancellationToken) => GetUserAccountInfoAsyncProc(observer, cancellationToken)); }
		}

		public IObservable<LoginResult> AnonymousLogin()
		{
			return anonymousAuthProvider.Authenticate();
		}

        public IObservable<Unit> LoginWithFacebook()
		{
            // Facebook authentication, then a second authentication delayed 0.1 s, then the
            // PlayFab Facebook link delayed 0.1 s. Each later step is subscribed only when the
            // step before it emits.
            return facebookAuthProvider.Authenticate()
                                       .ContinueWith(facebookAuthProvider.Authenticate().AsUnitObservable().Delay(TimeSpan.FromSeconds(0.1f)))
                                       .ContinueWith(userCredentialsAuthProvider.LinkFacebookToAccount(facebookAuthProvider.authToken).Delay(TimeSpan.FromSeconds(0.1f)).AsUnitObservable());
		}

		public IObservable<Unit> LinkDeviceToUserAccount()
		{
            return userCredentialsAuthProvider.LinkDeviceToUserAccount().AsUnitObservable();
		}

        public IObservable<Unit> LinkToFacebook()
        {
            return LoginWithFacebook();
        }
        public IObservable<Unit> UnlinkFacebook()
        {
            // Facebook logout is subscribed only after the PlayFab unlink emits.
            return userCredentialsAuthProvider.UnlinkFacebook().ContinueWith(facebookAuthProvider.Logout());
        }

        public IObservable<PlayFabResultCommon> LoginWithEmail(string useremail, string password)
        {
            return userCredentialsAuthProvider.AuthenticateWithEmail(useremail, password);
        }
        public IObservable<PlayFabResultCommon> Signup(string useremail, string username, string password)
        {
            // Registration always demands both username and email.
            return userCredentialsAuthProvider.Signup(useremail, username, password, requireUsernameAndEmail:true);
        }
        public IObservable<PlayFabResultCommon> RecoverAccount(string useremail)
        {
            return userCredentialsAuthProvider.AccountRecoveryAction(useremail);
        }

        // Logout!
        public IObservable<Unit> Logout()
        {
            // Runs the three logouts at once and emits when each has produced one value; Take(1)
            // lets WhenAll finish even if a provider's observable would keep emitting.
            return Observable.WhenAll(facebookAuthProvider.Logout().AsUnitObservable().Take(1),
                                      userCredentialsAuthProvider.Logout().AsUnitObservable().Take(1),
                                      anonymousAuthProvider.Logout().AsUnitObservable().Take(1));
		}

        IEnumerator GetUserAccountInfoAsyncProc(IObserver<UserAccountInfo> observer, CancellationToken cancellationToken)
        {
            bool done = false;

			// Each subscription sends its own GetAccountInfo request; success emits the account
			// info and completes.
			PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), 
                (result) => 
                    {
						observer.OnNext(result.AccountInfo);
						observer.OnCompleted();
                        done = true;
                    },
				(error) =>
					{
						observer.OnError(new Exception(error.GenerateErrorReport()));
						done = true;
					},
				null,
				null
			);
			while (!done && !cancellationToken.IsCancellationRequested)
				yield return null;
		}
    }
}
