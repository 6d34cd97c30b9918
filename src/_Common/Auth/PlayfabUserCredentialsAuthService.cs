/*
 * Wraps PlayFab client calls as UniRx observables: email, username and Facebook sign-on, sign-up,
 * account recovery, Facebook and device-ID linking, and logout. Each public method hands a private
 * coroutine to Observable.FromCoroutine, so nothing is sent to PlayFab until the result is
 * subscribed, and each new subscription sends a new request. Each coroutine makes its PlayFab
 * request, forwards the success or error to the observer from the callback, and then yields each
 * frame. It stops when a captured done flag is set or the subscription is cancelled. The only
 * state kept between calls is the identified-sign-on flag, which the account-info check writes and
 * IsAuthenticated reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.SharedModels;
using _Common.Extensions;
using Facebook.Unity;

namespace _Common.Auth
{
    /// <summary>
    /// PlayFab implementation of UserCredentialsAuthService; apart from one cached flag, it relies
    /// on PlayFabClientAPI's own logged-in state.
    /// </summary>
    public class PlayfabUserCredentialsAuthService : UserCredentialsAuthService
    {
        /// <summary>
        /// Has this user previously signed on using a non-anonymous form of authentication. If they have then
        /// they can be presumed to be uniquely identifiable by PlayFab and we perform signins differently.
        /// </summary>
        bool _hasIdentifiedSignOn;

        public PlayfabUserCredentialsAuthService()
        {
        }

        /// <summary>
        /// True only when PlayFab reports a logged-in client and the last successful
        /// identified-sign-on check found a Facebook ID or email. The flag starts false and changes
        /// only in CheckForIdentifiedSignOnAsyncProc, so this stays false until HasIdentifiedSignOn
        /// has been subscribed and its request has succeeded.
        /// </summary>
        public bool IsAuthenticated
        {
            get { return PlayFabClientAPI.IsClientLoggedIn() && _hasIdentifiedSignOn; }
        }

        /// <summary>
        /// Each subscription runs a fresh check and updates the cached flag as a side effect; when
        /// not logged in it answers false without a request.
        /// </summary>
        public IObservable<bool> HasIdentifiedSignOn
        {
            get { return Observable.FromCoroutine<bool>((observer, cancellationToken) => CheckForIdentifiedSignOnAsyncProc(observer, cancellationToken)); }
        }

        public IObservable<PlayFabResultCommon> AuthenticateWithEmail(string useremail, string password)
        {
            return Observable.FromCoroutine<PlayFabResultCommon>((observer, cancellationToken) => AuthenticateWithEmailAsyncProc(useremail, password, observer, cancellationToken));
        }

        public IObservable<PlayFabResultCommon> AuthenticateWithUsername(string username, string password)
        {
            return Observable.FromCoroutine<PlayFabResultCommon>((observer, cancellationToken) => AuthenticateWithUsernameAsyncProc(username, password, observer, cancellationToken));
        }
        public IObservable<PlayFabResultCommon> LinkDeviceToUserAccount()
        {
            return Observable.FromCoroutine<PlayFabResultCommon>((observer, cancellationToken) => LinkDeviceAsyncProc(observer, cancellationToken));
        }
        /// <summary>
        /// Signs in with a Facebook token, or links the current token to the logged-in account if
        /// that account is already identified.
        /// </summary>
        public IObservable<PlayFabResultCommon> LoginWithFacebookToAccount(AccessToken accessToken)
        {
            return Observable.FromCoroutine<PlayFabResultCommon>((observer, cancellationToken) => AuthenticateWithFacebookAsyncProc(accessToken, observer, cancellationToken));
        }
        /// <summary>
        /// The link coroutine reads AccessToken.CurrentAccessToken when it starts; the accessToken
        /// argument is not handed to it.
        /// </summary>
        public IObservable<PlayFabResultCommon> LinkFacebookToAccount(AccessToken accessToken)
        {
            return Observable.FromCoroutine<PlayFabResultCommon>((observer, cancellationToken) => LinkFacebookAsyncProc(observer, cancellationToken));
        }
        public IObservable<PlayFabResultCommon> UnlinkFacebook()
        {
            return Observable.FromCoroutine<PlayFabResultCommon>((observer, cancellationToken) => UnlinkFacebookAsyncProc(observer, cancellationToken));
        }
        /// <summary>
        /// Emits a single Unit once the device link request has answered and PlayFab reports the
        /// client logged out.
        /// </summary>
        public IObservable<Unit> Logout()
        {
            return Observable.FromCoroutine<Unit>((observer, cancellationToken) => LogoutAsyncProc(observer, cancellationToken));
        }
        public IObservable<PlayFabResultCommon> AccountRecoveryAction(string useremail)
        {
            return Observable.FromCoroutine<PlayFabResultCommon>((observer, cancellationToken) => AccountRecoveryActionProc(useremail, observer, cancellationToken));
        }
        /// <summary>
        /// The lambda passes username before email, matching the coroutine's parameter order, which
        /// is the reverse of this method's.
        /// </summary>
        public IObservable<PlayFabResultCommon> Signup(string useremail, string username, string password, bool requireUsernameAndEmail)
        {
            return Observable.FromCoroutine<PlayFabResultCommon>((observer, cancellationToken) => SignupAsyncProc(username, useremail, password, requireUsernameAndEmail, observer, cancellationToken));
        }

        private IEnumerator AuthenticateWithEmailAsyncProc(string useremail, string password, IObserver<PlayFabResultCommon> observer, CancellationToken cancellationToken)
		{
			// Captured by both callbacks through the closure; the wait loop below reads it to
			// learn that PlayFab has answered.
			bool done = false;

			PlayFabClientAPI.LoginWithEmailAddress(
				new LoginWithEmailAddressRequest
				{
					Email = useremail,
					Password = password,
					TitleId = PlayFabSettings.TitleId
				},
				(result) => 
				{
					done = true;
					// Forward the result into the observer
					observer.OnNext(result);
                    observer.OnCompleted();
				},
				(error) => 
				{
					// The PlayFab error is wrapped in a plain Exception whose message is the
					// generated report, so subscribers get text rather than a typed error.
					observer.OnError(new Exception(error.GenerateErrorReport()));
                    observer.OnCompleted();
                    done = true;
				},
				null, null
			);

			// Yields one frame at a time so the coroutine, and with it the subscription, stays
			// alive until a callback fires; cancelling the subscription ends the wait even if
			// PlayFab has not answered.
			while (!done && !cancellationToken.IsCancellationRequested)
				yield return null;
		}

        private IEnumerator AuthenticateWithUsernameAsyncProc(string username, string password, IObserver<PlayFabResultCommon> observer, CancellationToken cancellationToken)
        {
            bool done = false;

            // Same flow as the email login, but the account is found by its PlayFab username.
            PlayFabClientAPI.LoginWithPlayFab(
                new LoginWithPlayFabRequest
                {
                    Username = username,
                    Password = password,
                    TitleId = PlayFabSettings.TitleId
                },
                (result) =>
                {
                    done = true;
                    // Forward the result into the observer
                    observer.OnNext(result);
                    observer.OnCompleted();
                },
                (error) =>
                {
                    observer.OnError(new Exception(error.GenerateErrorReport()));
                    observer.OnCompleted();
                    done = true;
                },
                null, null
            );

            while (!done && !cancellationToken.IsCancellationRequested)
                yield return null;
        }

        private IEnumerator AuthenticateWithFacebookAsyncProc(AccessToken accessToken, IObserver<PlayFabResultCommon> observer, CancellationToken cancellationToken)
		{
			// A missing token or token string fails at once without any PlayFab call, and yield
			// break ends the coroutine before the wait loop.
			if (accessToken == null || accessToken.TokenString == null)
			{
				observer.OnError(new Exception("Facebook Authenticate: Invalid FB Access Token was given"));
                observer.OnCompleted();
                yield break;
			}

			// Only the hash code of the token string is logged, so log lines can be matched to a
			// token without writing out the token itself.
			Debug.Log("Logging into Playfab using Facebook user account. Token hash: " + accessToken.TokenString.GetHashCode());

			bool done = false;

            // Runs the identified-sign-on check inline; with throwOnError false, a failure is
            // recorded in HasError and Error instead of being thrown inside this coroutine.
            var checkIdSignon = HasIdentifiedSignOn.ToYieldInstruction(throwOnError: false);

            yield return checkIdSignon;

			// A failed check goes straight to the observer, and no login is attempted.
			if (checkIdSignon.HasError)
			{
				observer.OnError(checkIdSignon.Error);
				yield break;
			}

			// The account already has a Facebook ID or email, so the current Facebook token is
			// linked to it instead of starting a new login; the nested coroutine reports to the
			// same observer.
			if (checkIdSignon.Result)
			{
				yield return LinkFacebookAsyncProc(observer, cancellationToken);
			}
			else
			{
				// CreateAccount true lets PlayFab create a new account when no existing one is
				// tied to this Facebook user.
				PlayFabClientAPI.LoginWithFacebook(
					new LoginWithFacebookRequest 
					{ 
						AccessToken = accessToken.TokenString, 
						CreateAccount = true, 
						TitleId = PlayFabSettings.TitleId 
					},
					(result) => 
					{
						Debug.Log("Success logging into Playfab using Facebook user account.");
						done = true;
						observer.OnNext(result);
						observer.OnCompleted();
					},
					(error) => 
					{
						Debug.LogError("Failed logging into Playfab using Facebook user account. Token hash: " + accessToken.TokenString.GetHashCode());
						observer.OnError(new Exception(error.GenerateErrorReport()));
						observer.OnCompleted();
						done = true;
					},
					null, null
				);
			}

			while (!done && !cancellationToken.IsCancellationRequested)
				yield return null;
		}

		/// <summary>
		/// Uses Facebook's current access token at the moment the coroutine starts, whichever
		/// public method led here.
		/// </summary>
		private IEnumerator LinkFacebookAsyncProc(IObserver<PlayFabResultCommon> observer, CancellationToken cancellationToken)
		{
			if (AccessToken.CurrentAccessToken == null || AccessToken.CurrentAccessToken.TokenString == null)
			{
				observer.OnError(new Exception("Facebook Link: Invalid FB Access Token was given"));
				observer.OnCompleted();
				yield break;
			}

			Debug.Log("Requesting Facebook user account link to Playfab. Token hash: " + AccessToken.CurrentAccessToken.TokenString.GetHashCode());

			bool done = false;

            // ForceLink true lets PlayFab move this Facebook link to the logged-in account even if
            // another account already holds it.
            PlayFabClientAPI.LinkFacebookAccount(
                new LinkFacebookAccountRequest
                {
                    AccessToken = AccessToken.CurrentAccessToken.TokenString,
                    ForceLink = true
                },
							(linkResult) =>
							{
								Debug.Log("Facebook user account successfully linked to Playfab.");
								done = true;
								// Forward the result into the observer
								observer.OnNext(linkResult);
								observer.OnCompleted();
							},
							(error) =>
							{
								Debug.LogError("Error linking Facebook user account to Playfab.");
								observer.OnError(new Exception(error.GenerateErrorReport()));
								observer.OnCompleted();
								done = true;
							},
							null, null
                         );
			while (!done && !cancellationToken.IsCancellationRequested)
				yield return null;
		}
        private IEnumerator UnlinkFacebookAsyncProc(IObserver<PlayFabResultCommon> observer, CancellationToken cancellationToken)
        {
            bool done = false;

            // The request is empty; PlayFab removes the Facebook link from whichever account is
            // logged in.
            PlayFabClientAPI.UnlinkFacebookAccount
            (
                new UnlinkFacebookAccountRequest(),
                (unlinkResult) => 
                {
                    done = true;
                    // Forward the result into the observer
                    observer.OnNext(unlinkResult);
                    observer.OnCompleted();
                },
                (error) => 
                {
                    observer.OnError(new Exception(error.GenerateErrorReport()));
                    observer.OnCompleted();
                    done = true;
                },
                null,
                null
            );
            while (!done && !cancellationToken.IsCancellationRequested)
                yield return null;
        }

        private IEnumerator LinkDeviceAsyncProc(IObserver<PlayFabResultCommon> observer, CancellationToken cancellationToken)
        {
            bool done = false;

            // Links this device's unique identifier as a custom ID on the logged-in account;
            // ForceLink true moves the ID here if another account already holds it.
            PlayFabClientAPI.LinkCustomID(
                new LinkCustomIDRequest
                {
                    CustomId = SystemInfo.deviceUniqueIdentifier,
                    ForceLink = true
                },
							(linkResult) => 
                {
                    done = true;
                    // Forward the result into the observer
                    observer.OnNext(linkResult);
								observer.OnCompleted();
                },
							(error) => 
                {
                    observer.OnError(new Exception(error.GenerateErrorReport()));
								observer.OnCompleted();
                    done = true;
                },
							null, null
                         );
            while (!done && !cancellationToken.IsCancellationRequested)
                yield return null;
        }

        private IEnumerator SignupAsyncProc(string username, string email, string password, bool requireUsernameAndEmail, IObserver<PlayFabResultCommon> observer, CancellationToken cancellationToken)
        {
            bool done = false;

            // With a logged-in client, for example an anonymous session, the username, email and
            // password are added to that account; otherwise a new PlayFab user is registered.
            if (PlayFabClientAPI.IsClientLoggedIn())
            {
                PlayFabClientAPI.AddUsernamePassword(
                    new AddUsernamePasswordRequest
                    {
                        Email = email,
                        Username = username,
                        Password = password
                    },
                    (result) => 
						{
                        observer.OnNext(result);
							observer.OnCompleted();
                        done = true;
						},
                    (error) => 
	                    {
                        observer.OnError(new Exception(error.GenerateErrorReport()));
							observer.OnCompleted();
                        done = true;
	                    },
                    null, null
                    );
            }
            else
            {
                PlayFabClientAPI.RegisterPlayFabUser(
                    new RegisterPlayFabUserRequest
                    {
                        Username = username,
                        Email = email,
                        Password = password,
                        RequireBothUsernameAndEmail = requireUsernameAndEmail,
                        TitleId = PlayFabSettings.TitleId
                    },
                    (result) => 
                    {
                        // Unlike the branch above, neither callback here completes the observer;
                        // the call after the wait loop does that.
                        observer.OnNext(result);
                        done = true;
                    },
                    (error) => 
	                    {
                        observer.OnError(new Exception(error.GenerateErrorReport()));
                        done = true;
	                    },
                    null, null
                    );
            }

            while (!done && !cancellationToken.IsCancellationRequested)
                yield return null;

				// Runs once the wait ends, whether a callback set done or the subscription was
				// cancelled.
				observer.OnCompleted();
        }

        private IEnumerator LogoutAsyncProc(IObserver<Unit> observer, CancellationToken cancellationToken)
        {
            bool done = false;

            // Unlinks this device's ID from the account. The success callback only sets done; the
            // Unit is emitted after the wait.
            PlayFabClientAPI.UnlinkCustomID(
                new UnlinkCustomIDRequest
                {
                    CustomId = SystemInfo.deviceUniqueIdentifier
                },
                (res) => { done = true; },
                (error) => 
                    {
                    observer.OnError(new Exception(error.GenerateErrorReport()));
                        done = true;
                    },
                null, null
                );

            // The loop also waits until PlayFab reports the client logged out, which the anonymous
            // provider's logout beside this one causes, and ends on cancellation.
            while ((!done || PlayFabClientAPI.IsClientLoggedIn()) && !cancellationToken.IsCancellationRequested)
            {
                yield return null;
            }

            Debug.Log("Playfab Logged Out");

            // Reached however the wait ended, including by cancellation.
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }
			
        private IEnumerator AccountRecoveryActionProc(string useremail, IObserver<PlayFabResultCommon> observer, CancellationToken cancellationToken)
        {
            bool done = false;

            // Asks PlayFab to send an account recovery email to the given address for this title.
            PlayFabClientAPI.SendAccountRecoveryEmail(
                new SendAccountRecoveryEmailRequest
                {
                    Email = useremail,
                    TitleId = PlayFabSettings.TitleId
                },
                (result) =>
                {
                    observer.OnNext(result);
                    observer.OnCompleted();
							done = true;
						},
                (error) =>
                {
                    observer.OnError(new Exception(error.GenerateErrorReport()));
                    observer.OnCompleted();
                    done = true;
						},
                        null, null
                    );

            while (!done && !cancellationToken.IsCancellationRequested)
                yield return null;
        }

        private IEnumerator CheckForIdentifiedSignOnAsyncProc(IObserver<bool> observer, CancellationToken cancellationToken)
        {
            bool done = false;

            // Without a logged-in client, no request is made and false is returned; the cached
            // flag is left as it was.
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                observer.OnNext(false);
                observer.OnCompleted();
                yield break;
            }

            PlayFabClientAPI.GetAccountInfo
            (
                new GetAccountInfoRequest(),
                (res) => 
                {
                    bool hasidsignon = false;
						// An account counts as identified if it has a non-empty Facebook ID or,
						// failing that, a non-empty private email. Example: an account with only a
						// device custom ID has neither and gives false; one with an email but no
						// Facebook link gives true.
						if (res.AccountInfo.FacebookInfo != null && res.AccountInfo.FacebookInfo.FacebookId != null && res.AccountInfo.FacebookInfo.FacebookId.Length > 0)
						{
							hasidsignon = true;
						}
						else if (res.AccountInfo.PrivateInfo != null && res.AccountInfo.PrivateInfo.Email != null && res.AccountInfo.PrivateInfo.Email.Length > 0)
						{
							hasidsignon = true;
						}
						else
						{
                        hasidsignon = false;
						}
                    // Cached before emitting, so IsAuthenticated already reflects the result when
                    // subscribers react.
                    _hasIdentifiedSignOn = hasidsignon;
                    observer.OnNext(hasidsignon);
                    observer.OnCompleted();
                    done = true;
				},
                (error) => 
                {
                    observer.OnError(new Exception(error.GenerateErrorReport()));
                    observer.OnCompleted();
                    done = true;
				},
				null, null
            );

            while (!done && !cancellationToken.IsCancellationRequested)
                yield return null;
        }
    } // class
} // ns
