/*
 * Defines the contract for logging in through an external provider and implements it on the
 * Facebook SDK, turning the SDK's callbacks into UniRx observables. Init makes sure the SDK is
 * initialized. Authenticate chains Init into a login coroutine, and ShareLink chains Authenticate
 * into a share coroutine, so each step starts only after the previous one has produced its value.
 * Each coroutine starts an SDK call, lets the SDK callback set a done flag and report errors, and
 * polls once per frame until that flag is set or the subscription is cancelled.
 */
using System;
using System.Collections;
using Facebook.Unity;
using PlayFab;
using UniRx;
using UnityEngine;
using Exception = System.Exception;

namespace _Common.Auth
{
    public abstract class ExtProviderAuthService
    {
        public abstract bool IsAuthenticated { get; }
        public abstract AccessToken authToken { get; }
        public abstract IObservable<AccessToken> Authenticate();
        public abstract IObservable<Unit> Logout();
    }

    public class FBProviderAuthService : ExtProviderAuthService
    {
        public override bool IsAuthenticated => FB.IsLoggedIn;
        public override AccessToken authToken => AccessToken.CurrentAccessToken;

        /// <summary>
        /// Emits one Unit and completes once the SDK is ready. If the SDK is already initialized
        /// this happens at once on subscribe; otherwise it happens from the FB.Init callback. The
        /// returned disposable does nothing, so unsubscribing does not stop an init in progress.
        /// </summary>
        public IObservable<Unit> Init()
        {
            return Observable.Create<Unit>(obs =>
            {
                if (!FB.IsInitialized)
                {
                    FB.Init(delegate
                    {
                        Debug.Log("FB Init() Success.");
                        obs.OnNext(Unit.Default);
                        obs.OnCompleted();
                    });
                }
                else
                {
                    obs.OnNext(Unit.Default);
                    obs.OnCompleted();
                }

                return Disposable.Create(() => { });
            });
        }

        public override IObservable<AccessToken> Authenticate()
        {
            // The coroutine observable is cold, so the login coroutine starts only when
            // ContinueWith subscribes to it, after Init has produced its Unit.
            return Init().ContinueWith(Observable.FromCoroutine<AccessToken>((observer, cancellationToken) =>
                AuthenticateAsyncProc(observer, cancellationToken)));
        }

        public override IObservable<Unit> Logout()
        {
            return Observable.FromCoroutine<Unit>((observer, cancellationToken) =>
                LogoutAsyncProc(observer, cancellationToken));
        }

        public IObservable<Unit> ShareLink(string url)
        {
            // The token emitted by Authenticate is discarded; chaining only ensures that a login
            // exists before the share dialog is opened.
            return Authenticate().ContinueWith(Observable.FromCoroutine<Unit>((observer, cancellationToken) =>
                ShareLinkAsyncProc(url, observer, cancellationToken)));
        }

        private IEnumerator AuthenticateAsyncProc(IObserver<AccessToken> observer,
            CancellationToken cancellationToken)
        {
            // A fresh login is requested only when the SDK reports no logged-in user; otherwise
            // the existing token is reused below.
            if (!IsAuthenticated)
            {
                var isDone = false;
                var success = false;
                var perms = new System.Collections.Generic.List<string>()
                {
                    "public_profile",
                    "email",
                    "user_friends"
                };
                
                Debug.Log("Requesting Facebook Login with Permissions: " + Utilities.ToCommaSeparateList(perms));
                // Every branch sets isDone, and each failure branch reports through OnError.
                // Success only sets a flag, because the token is read and emitted later by the
                // coroutine rather than inside this callback.
                FB.LogInWithReadPermissions(perms, (ILoginResult result) =>
                {
                    if (result == null)
                    {
                        Debug.LogError("Error authenticating user on Facebook.");
                        observer.OnError(new System.Exception("Null Response.\n"));
                    }
                    else if (!string.IsNullOrEmpty(result.Error))
                    {
                        Debug.LogError("Error authenticating user on Facebook.");
                        observer.OnError(new System.Exception("Error Response:\n" + result.Error));
                    }
                    else if (result.Cancelled)
                    {
                        Debug.LogError("Cancelled authenticating user on Facebook.");
                        observer.OnError(new System.Exception("Cancelled by client:\n" + result.RawResult));
                    }
                    else if (!string.IsNullOrEmpty(result.RawResult))
                    {
                        Debug.Log("Success Response received.");
                        success = true;
                    }
                    else
                    {
                        Debug.LogError("Empty response authenticating user on Facebook.");
                        observer.OnError(new System.Exception("Empty Response.\n"));
                    }

                    isDone = true;
                });
                // If the subscription is cancelled before the callback arrives, the loop exits
                // with success still false, so the coroutine completes without emitting a token.
                while (!isDone && !cancellationToken.IsCancellationRequested)
                {
                    yield return null;
                }

                if (success)
                {
                    // After a successful login the coroutine waits frame by frame until
                    // CurrentAccessToken and its TokenString are both non-null before emitting the
                    // token.
                    while (authToken == null || authToken.TokenString == null)
                    {
                        yield return null;
                    }
                    
                    Debug.Log("Facebook Login successful.");
                    observer.OnNext(authToken);
                }

                observer.OnCompleted();
            }
            else
            {
                // The SDK already reports a login, but the token is still awaited the same way
                // before it is emitted.
                while (authToken == null || authToken.TokenString == null)
                {
                    yield return null;
                }
                
                Debug.Log("Existing Facebook Login.");
                observer.OnNext(authToken);
                observer.OnCompleted();
            }
        }

        private IEnumerator ShareLinkAsyncProc(string url, IObserver<Unit> observer,
            CancellationToken cancellationToken)
        {
            var isDone = false;

            Debug.Log("ShareLink Share url: " + url);
            // The link is shared with empty title and description strings and a null image
            // argument.
            FB.ShareLink(
                new System.Uri(url),
                string.Empty,
                string.Empty,
                null,
                delegate(IShareResult shareResult)
                {
                    isDone = true;
                    // A cancelled share is reported as an error, carrying the Error text, which
                    // may be empty when the user simply cancelled.
                    if (shareResult.Cancelled || !string.IsNullOrEmpty(shareResult.Error))
                    {
                        Debug.Log("ShareLink Error: " + shareResult.Error);
                        observer.OnError(new System.Exception(shareResult.Error));
                    }
                    else if (!string.IsNullOrEmpty(shareResult.PostId))
                    {
                        Debug.Log("ShareLink Success: " + shareResult.PostId);
                        observer.OnNext(Unit.Default);
                    }
                    else
                    {
                        Debug.Log("ShareLink success!");
                        observer.OnNext(Unit.Default);
                    }
                }
            );

            while (!isDone && !cancellationToken.IsCancellationRequested)
            {
                yield return null;
            }

            observer.OnCompleted();
        }

        private IEnumerator LogoutAsyncProc(IObserver<Unit> observer, CancellationToken cancellationToken)
        {
            // LogOut is called only when the SDK is initialized and a user is logged in; otherwise
            // the loop below is skipped and Unit is emitted at once.
            if (FB.IsInitialized && FB.IsLoggedIn)
            {
                FB.LogOut();
            }
            
            // The loop waits until the SDK no longer reports a login or the subscription is
            // cancelled, and Unit is emitted in either case.
            while (FB.IsInitialized && FB.IsLoggedIn && !cancellationToken.IsCancellationRequested)
            {
                yield return null;
            }

            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }
    }
}
