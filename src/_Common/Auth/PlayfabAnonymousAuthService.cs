/*
 * Runs an anonymous PlayFab session keyed by this device's unique identifier, exposing login,
 * linking and logout as UniRx observables built from coroutines. Each coroutine starts a PlayFab
 * client call and polls once per frame until the success or error callback sets a done flag, or
 * until the subscription is cancelled. The callbacks, not the coroutine, emit results and errors.
 * Logout differs: it clears the HTTP auth key and waits for the client to stop reporting a login.
 */
using System;
using System.Collections;
using PlayFab;
using PlayFab.ClientModels;
using UniRx;
using UnityEngine;

namespace _Common.Auth
{
    public class PlayfabAnonymousAuthService : AnonymousAuthService
    {
        public override bool IsAuthenticated => PlayFabClientAPI.IsClientLoggedIn();
        
        public override IObservable<LoginResult> Authenticate()
        {
            return Observable.FromCoroutine<LoginResult>((observer, cancellationToken) =>
                AuthenticateAsyncProc(observer, cancellationToken));
        }

        public override IObservable<LinkCustomIDResult> LinkAnonymousIdToAccount()
        {
            return Observable.FromCoroutine<LinkCustomIDResult>((observer, cancellationToken) =>
                LinkDeviceIdToAccountProc(observer, cancellationToken));
        }

        public override IObservable<Unit> Logout()
        {
            return Observable.FromCoroutine<Unit>((observer, cancellationToken)
                => LogoutAsyncProc(observer, cancellationToken));
        }

        private IEnumerator AuthenticateAsyncProc(IObserver<LoginResult> observer, CancellationToken cancellationToken)
        {
            var isDone = false;

            // With CreateAccount set, the first login from a device creates its PlayFab account,
            // and later logins with the same device identifier return to that account.
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest()
                    { CustomId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true, TitleId = PlayFabSettings.TitleId },
                result =>
                {
                    isDone = true;
                    observer.OnNext(result);
                    observer.OnCompleted();
                },
                error =>
                {
                    Debug.LogError("Failed starting anonymous session on PlayFab: " + error);
                    isDone = true;
                    observer.OnError(new Exception(error.GenerateErrorReport()));
                });
            // If cancelled before a callback arrives, the coroutine ends without emitting,
            // completing or erroring.
            while (!isDone && !cancellationToken.IsCancellationRequested)
            {
                yield return null;
            }
        }

        private IEnumerator LinkDeviceIdToAccountProc(IObserver<LinkCustomIDResult> observer,
            CancellationToken cancellationToken)
        {
            var done = false;

            PlayFabClientAPI.LinkCustomID(
                new LinkCustomIDRequest() { CustomId = SystemInfo.deviceUniqueIdentifier, ForceLink = true }, linkResult =>
                {
                    done = true;
                    observer.OnNext(linkResult);
                    observer.OnCompleted();
                }, linkError =>
                {
                    observer.OnError(new Exception(linkError.GenerateErrorReport()));
                    done = true;
                });

            while (!done && !cancellationToken.IsCancellationRequested)
            {
                yield return null;
            }
        }
        
        private IEnumerator LogoutAsyncProc(IObserver<Unit> observer, CancellationToken cancellationToken)
        {
            // Clearing the auth key ends the client session; the loop then waits for
            // IsClientLoggedIn to report false, or for cancellation, before emitting Unit.
            PlayFab.Internal.PlayFabHttp.SetAuthKey(null);

            while (PlayFabClientAPI.IsClientLoggedIn() && !cancellationToken.IsCancellationRequested)
            {
                yield return null;
            }

            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }
    }
}
