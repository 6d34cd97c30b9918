/*
 * Registers the account services in the Zenject container and binds each UI account request signal
 * (signup, login, recovery, logout, Facebook link, unlink and login) to a handler that calls one
 * of those services. Each handler resolves its service when the signal fires and subscribes to the
 * observable the service returns. On success it fires the matching auth status signals, then calls
 * the caller's success callback. On error it sends the message and exception to
 * ErrorHandlerSignal, then calls the error callback with the message. Facebook login chains two
 * calls: it gets a token from the provider, then logs in to the account with it.
 */
using PlayFab.ClientModels;
using PlayFab.SharedModels;
using System;
using UniRx;
using Zenject;
using _Common.Auth;
using _Common.Logging.Signals;
using _Common.Signals;
using _Common.UI.Signals.Authentication;
using Facebook.Unity;

namespace Toybox
{
    /// <summary>
    /// Zenject installer; it has no state, and everything it does happens in InstallBindings.
    /// </summary>
    public class ToyboxUserAccountBindingsInstaller :
        Installer<ToyboxUserAccountBindingsInstaller>
    {
        /// <summary>
        /// The service bindings come first so the signal handlers below can resolve them, though
        /// each handler resolves only when its signal is fired.
        /// </summary>
        public override void InstallBindings()
        {
            Container.Bind<AnonymousAuthService>().To<PlayfabAnonymousAuthService>()
                .AsSingle();
            Container.Bind<UserCredentialsAuthService>().To<PlayfabUserCredentialsAuthService>()
                .AsSingle();
            // ExtProviderAuthService is mapped to the Facebook implementation, so the Facebook
            // login handler gets a Facebook token from Authenticate.
            Container.Bind<ExtProviderAuthService>().To<FBProviderAuthService>()
                .AsSingle();
            // A second binding under the concrete type lets FBProviderAuthService also be injected
            // by its own type, not only through ExtProviderAuthService.
            Container.Bind<FBProviderAuthService>().To<FBProviderAuthService>()
                .AsSingle();
            Container.Bind<UserIdentityService>().To<UserIdentityService>()
                .AsSingle();
            Container.Bind<SessionManager>().To<SessionManager>()
                .AsSingle();

            #region Signup
            // The signal carries the boxed user data plus two callbacks, so each caller learns the
            // outcome of its own request.
            Container.BindSignal<IValue<UserAuthData>, Action<PlayFabResultCommon>, Action<string>, UIRequestSignupSignal>()
                .To((uDataBox, succ, error) =>
                {
                    // The user data arrives wrapped in IValue; Value unwraps it before its email,
                    // username and password fields are read.
                    var uData = uDataBox.Value;
                    var uResult = Container.Resolve<UserCredentialsAuthService>()
                        .Signup(uData.email, uData.username, uData.password, true);
                    // Nothing happens until Subscribe runs; this call starts the request, and the
                    // result arrives in one of the two lambdas below.
                    uResult.Subscribe(
                        res =>
                        {
                            // The status signals fire before succ, so listeners already see the
                            // new status when the UI callback runs.
                            Container.Resolve<AuthStatusSignedUpSignal>().Fire();
                            Container.Resolve<AuthStatusIdentifiedSignOnSignal>().Fire();
                            // The old and new status are fixed values, Anonymous then Identified,
                            // whatever the status was before.
                            Container.Resolve<AuthStatusChangedSignal>().Fire(
                                new IValue<AuthenticationStatus>(AuthenticationStatus.Anonymous),
                                new IValue<AuthenticationStatus>(AuthenticationStatus.Identified));
                            succ(res);
                        },
                        err =>
                        {
                            // Errors go to the shared error handler first, with the full
                            // exception; the UI callback only gets the message text.
                            Container.Resolve<ErrorHandlerSignal>()
                                .Fire(err.Message, err);
                            error(err.Message);
                        });
                });
            #endregion

            #region Login

            // Login fires the same status signals as signup, except AuthStatusSignedUpSignal.
            Container.BindSignal<IValue<UserAuthData>, Action<LoginResult>, Action<string>, UIRequestLoginSignal>()
                .To((uDataBox, succ, error) =>
                {
                    var uData = uDataBox.Value;
                    var uResult = Container.Resolve<UserCredentialsAuthService>()
                        .AuthenticateWithEmail(uData.email, uData.password);
                    uResult.Subscribe(
                        res =>
                        {
                            Container.Resolve<AuthStatusIdentifiedSignOnSignal>().Fire();
                            Container.Resolve<AuthStatusChangedSignal>().Fire(
                                new IValue<AuthenticationStatus>(AuthenticationStatus.Anonymous),
                                new IValue<AuthenticationStatus>(AuthenticationStatus.Identified));
                            // The 'as' cast gives null instead of throwing if the result is not a
                            // LoginResult, so succ can receive null.
                            succ(res as LoginResult);
                        },
                        err =>
                        {
                            Container.Resolve<ErrorHandlerSignal>()
                                .Fire(err.Message, err);
                            error(err.Message);
                        });
                });
            #endregion

            #region Recover

            // Recovery only needs the email field of the user data; it fires no status change,
            // since the user is still not signed in.
            Container.BindSignal<IValue<UserAuthData>, Action<SendAccountRecoveryEmailResult>, Action<string>,
                UIRequestAccountRecoverySignal>()
                .To((uDataBox, succ, error) =>
                {
                    var uData = uDataBox.Value;
                    var uResult = Container.Resolve<UserCredentialsAuthService>()
                        .AccountRecoveryAction(uData.email);
                    uResult.Subscribe(
                        res =>
                        {
                            Container.Resolve<AuthStatusAccountRecoveryInitiatedSignal>().Fire();
                            // As with login, the 'as' cast passes null to succ if the result has
                            // another type.
                            succ(res as SendAccountRecoveryEmailResult);
                        },
                        err =>
                        {
                            Container.Resolve<ErrorHandlerSignal>()
                                .Fire(err.Message, err);
                            error(err.Message);
                        });
                });



            #endregion

            #region Logout
            // Logout and the Facebook link signals carry no data, only a plain success callback
            // and an error callback.
            Container.BindSignal<Action, Action<string>, UIRequestLogoutSignal>()
                .To((succ, error) =>
                {
                    // Logout goes through UserIdentityService, not the credentials service used
                    // for signup, login and recovery.
                    var result = Container.Resolve<UserIdentityService>().Logout();
                    result.Subscribe(
                        res =>
                        {
                            Container.Resolve<AuthStatusSignedOutSignal>().Fire();
                            succ();
                        },
                        err =>
                        {
                            Container.Resolve<ErrorHandlerSignal>()
                                .Fire(err.Message, err);
                            error(err.Message);
                        });
                });
            #endregion

            #region Facebook

            Container.BindSignal<Action, Action<string>, UIRequestFacebookLinkSignal>()
                .To((succ, error) =>
                {
                    // Linking adds Facebook to the current account; on success only
                    // FacebookAccountLinkedSignal fires, and the auth status signals do not.
                    var result = Container.Resolve<UserIdentityService>().LinkToFacebook();
                    result.Subscribe(
                        res =>
                        {
                            Container.Resolve<FacebookAccountLinkedSignal>().Fire();
                            succ();
                        },
                        err =>
                        {
                            Container.Resolve<ErrorHandlerSignal>()
                                .Fire(err.Message, err);
                            error(err.Message);
                        });
                });


            Container.BindSignal<Action, Action<string>, UIRequestFacebookLogoutSignal>()
                .To((succ, error) =>
                {
                    // Unlinking through UIRequestFacebookLogoutSignal fires
                    // FacebookAccountUnlinkedSignal and no auth status signal.
                    var result = Container.Resolve<UserIdentityService>().UnlinkFacebook();
                    result.Subscribe(
                        res =>
                        {
                            Container.Resolve<FacebookAccountUnlinkedSignal>().Fire();
                            succ();
                        },
                        err =>
                        {
                            Container.Resolve<ErrorHandlerSignal>()
                                .Fire(err.Message, err);
                            error(err.Message);
                        });
                });



            Container.BindSignal<Action<PlayFabResultCommon>, Action<string>, UIRequestFacebookLoginSignal>()
                .To((succ, error) =>
                {
                    // The first step asks the external provider for a token; the account login
                    // only starts once that observable gives a value.
                    var facebookResult = Container.Resolve<ExtProviderAuthService>().Authenticate();
                    facebookResult.Subscribe(at =>
                    {
                        // The token from the provider is passed straight into the account login,
                        // which starts a second request inside the first subscription.
                        var uResult = Container.Resolve<UserCredentialsAuthService>()
                            .LoginWithFacebookToAccount(at);
                        uResult.Subscribe(
                            res =>
                            {
                                // On a successful account login this path fires the same status
                                // signals as email login, before calling succ.
                                Container.Resolve<AuthStatusIdentifiedSignOnSignal>().Fire();
                                Container.Resolve<AuthStatusChangedSignal>().Fire(
                                    new IValue<AuthenticationStatus>(AuthenticationStatus.Anonymous),
                                    new IValue<AuthenticationStatus>(AuthenticationStatus.Identified));
                                succ(res);
                            },
                            err =>
                            {
                                Container.Resolve<ErrorHandlerSignal>()
                                    .Fire(err.Message, err);
                                error(err.Message);
                            });
                    }, err =>
                    {
                        // A failure in the provider step goes to ErrorHandlerSignal only; this
                        // branch calls neither succ nor error.
                        Container.Resolve<ErrorHandlerSignal>()
                            .Fire(err.Message, err);
                    });
                });
            #endregion
        }
    }
}
