/*
 * Drives the hub app through HostRun scripts of typing, clicks and waits, then checks which
 * screens are shown, the accounts held in PlayFabStandIn.Accounts, and the signals and log lines
 * the app produces. Start waits past the splash to the auth screen, SignUp fills in and submits
 * the sign-up form, and Message reads the auth message text. A session is dropped by clearing the
 * PlayFab auth key and reloading the App scene. A later HostRun given an earlier run's DataFolder
 * starts from what that run saved.
 */
using System.Collections.Generic;
using System.Linq;
using _Common;
using _Common.Auth;
using _Common.AssetBundles;
using _Common.Logging.Signals;
using _Common.Networking;
using Facebook.Unity;
using Host.Scenes;
using PlayFab;
using PlayFab.ClientModels;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Games.Tests
{
    public class HubTests
    {
        /// <summary>
        /// Waits 1.5 seconds because the splash is still up at 0.5 and the auth screen is shown by
        /// 1.5, as the first test checks.
        /// </summary>
        static HostRun Start() { return new HostRun(HubScenes.App).Do("wait 1.5"); }

        /// <summary>
        /// The closing 0.2 second wait lets the sign-up reply arrive before the caller reads the
        /// message or the shown screens.
        /// </summary>
        static HostRun SignUp(HostRun run, string email, string user, string password)
        {
            return run.Do("type Canvas/Auth/Email " + email, "type Canvas/Auth/Username " + user, "type Canvas/Auth/Password " + password,
                "click Canvas/Auth/Signup", "wait 0.2");
        }

        static string Message(HostRun run) { return run.Find<UnityEngine.UI.Text>("Canvas/Auth/Message").text; }

        [Fact]
        public void AppShowsAuthAfterTheSplashOrHomeWhenSignedIn()
        {
            var run = new HostRun(HubScenes.App).Do("wait 0.5");
            Assert.True(run.Shown("Canvas/Splash"));
            run.Do("wait 1");
            Assert.False(run.Shown("Canvas/Splash"));
            Assert.True(run.Shown("Canvas/Auth"));
            run.Do("click Canvas/Auth/Anonymous", "wait 0.2");
            Assert.True(run.Shown("Canvas/Home"));
            // With the session still held, reloading the App scene skips the auth screen and goes
            // straight to home.
            run.Do("scene " + HubScenes.App, "wait 1.5");
            Assert.True(run.Shown("Canvas/Home"));
            Assert.False(run.Shown("Canvas/Auth"));
        }

        [Fact]
        public void SignUpCreatesTheAccountAndShowsHomeWhileBadInputIsRefused()
        {
            var run = Start();
            var changes = new List<AuthenticationStatus>();
            // Records each status the app moves to, so the check below proves that the refused
            // attempt raised no change and the accepted one raised only Identified.
            HostRun.App<AuthStatusChangedSignal>().Listen((from, to) => changes.Add(to.Value));
            SignUp(run, "ann@example.com", "annie", "pw");
            // The two-character password is under the six-character minimum, so the form stays up
            // and shows this message.
            Assert.Equal("Password must be between 6 and 100 characters.", Message(run));
            Assert.False(run.Shown("Canvas/Home"));
            SignUp(run, "ann@example.com", "annie", "secret1");
            Assert.True(run.Shown("Canvas/Home"));
            Assert.Equal(new[] { AuthenticationStatus.Identified }, changes);
            // Single also proves that the refused attempt created no account.
            var account = PlayFabStandIn.Accounts.Single();
            Assert.Equal(("annie", "ann@example.com"), (account.Username, account.Email));

            run.Do("scene " + HubScenes.App, "wait 1.5");
            // Clearing the auth key drops the session, so the following reload brings the auth
            // screen back.
            PlayFab.Internal.PlayFabHttp.SetAuthKey(null);
            run.Do("scene " + HubScenes.App, "wait 1.5");
            // The same e-mail with another username is refused on the e-mail.
            SignUp(run, "ann@example.com", "other", "secret1");
            Assert.Equal("Email address not available", Message(run));
        }

        [Fact]
        public void SignInWithEmailAnonymouslyAndWithFacebook()
        {
            var run = Start();
            SignUp(run, "ann@example.com", "annie", "secret1");
            PlayFab.Internal.PlayFabHttp.SetAuthKey(null);
            run.Do("scene " + HubScenes.App, "wait 1.5");
            run.Do("type Canvas/Auth/Email ann@example.com", "type Canvas/Auth/Password wrong12", "click Canvas/Auth/Login", "wait 0.2");
            // A wrong password gets the same message as an unknown e-mail, and home stays hidden.
            Assert.Equal("Invalid email address or password", Message(run));
            Assert.False(run.Shown("Canvas/Home"));
            run.Do("type Canvas/Auth/Password secret1", "click Canvas/Auth/Login", "wait 0.2");
            Assert.True(run.Shown("Canvas/Home"));

            PlayFab.Internal.PlayFabHttp.SetAuthKey(null);
            // Cancelling the Facebook dialog leaves both the app and the Facebook SDK signed out.
            run.Do("scene " + HubScenes.App, "wait 1.5", "click Canvas/Auth/Facebook", "wait 0.1", "click FacebookLoginDialog/Cancel", "wait 0.2");
            Assert.False(run.Shown("Canvas/Home"));
            Assert.False(FB.IsLoggedIn);
            run.Do("click Canvas/Auth/Facebook", "wait 0.1", "type FacebookLoginDialog/User fred", "click FacebookLoginDialog/Continue", "wait 0.5");
            Assert.True(run.Shown("Canvas/Home"));
            // Contains is used instead of Single because the e-mail account made at the start of
            // the test is still held.
            Assert.Contains(PlayFabStandIn.Accounts, a => a.FacebookId == "fred");
        }

        [Fact]
        public void SettingsViewShowsTheUserAndEditsPhoneAccountFacebookAndRecovery()
        {
            var run = Start();
            SignUp(run, "ann@example.com", "annie", "secret1");
            run.Do("click Canvas/Home/OpenSettings", "wait 0.3");
            Assert.Equal("annie", run.Find<UnityEngine.UI.Text>("UserName").text);
            Assert.Equal("ann@example.com", run.Find<UnityEngine.UI.Text>("UserEmail").text);

            // The first click opens phone editing; a two-digit number switches the same button off
            // until the input is accepted.
            run.Do("click EditPhone", "type PhoneInput 12");
            Assert.False(run.Find<UnityEngine.UI.Button>("EditPhone").interactable);
            run.Do("type PhoneInput +1 555 0100", "click EditPhone", "wait 0.3");
            Assert.Equal("+1 555 0100", run.Find<UnityEngine.UI.Text>("UserPhone").text);
            // The phone is saved in the account data under a toybox-prefixed key, in the same
            // context:key form the game data test checks.
            Assert.Equal("+1 555 0100", PlayFabStandIn.Accounts.Single().Data["toybox:profile_phone"].Value);

            run.Do("click TermsOfService", "click PrivacyPolicy", "click Support");
            // All three links open the same address, so the count is three.
            Assert.Equal(3, Application.OpenedUrls.Count(u => u == "http://www.google.com"));

            run.Do("click LinkFacebook", "wait 0.1", "type FacebookLoginDialog/User fred", "click FacebookLoginDialog/Continue", "wait 1");
            Assert.Equal("fred", PlayFabStandIn.Accounts.Single().FacebookId);
            // Linking swaps the link button for the unlink button, and unlinking swaps it back.
            Assert.True(run.Find("UnlinkFacebook").activeSelf);
            run.Do("click UnlinkFacebook", "wait 0.5");
            Assert.Null(PlayFabStandIn.Accounts.Single().FacebookId);
            Assert.True(run.Find("LinkFacebook").activeSelf);

            // An anonymous account adds an e-mail and password; the typed e-mail also asks for a reset.
            PlayFab.Internal.PlayFabHttp.SetAuthKey(null);
            // The anonymous sign-in here is the account tied to this device's id, which the final
            // check relies on.
            run.Do("scene " + HubScenes.App, "wait 1.5", "click Canvas/Auth/Anonymous", "wait 0.2", "click Canvas/Home/OpenSettings", "wait 0.3",
                "click AddAccountInfo", "type UsernameInput bob_1", "type PasswordInput secret12", "type ConfirmPasswordInput secret12",
                "type EmailInput ann@example.com", "click ResetPassword", "wait 0.3");
            Assert.Equal(new[] { "ann@example.com" }, PlayFabStandIn.RecoveryEmails);
            // Submit follows the validators: an e-mail made invalid again locks it.
            run.Do("type EmailInput ann@", "wait 0.1");
            Assert.False(run.Find<UnityEngine.UI.Button>("AddAccountInfo").interactable);
            run.Do("type EmailInput bob@example.com", "wait 0.1", "click AddAccountInfo", "wait 0.5");
            Assert.Equal("bob@example.com", run.Find<UnityEngine.UI.Text>("UserEmail").text);
            // The new username lands on the account holding the device id, so the anonymous
            // account is upgraded in place.
            Assert.Contains(PlayFabStandIn.Accounts, a => a.Username == "bob_1" && a.CustomIds.Contains(SystemInfo.deviceUniqueIdentifier));
        }

        [Fact]
        public void AnAccountAndItsSessionAreKeptFromOneStartToTheNext()
        {
            var run = Start();
            SignUp(run, "ann@example.com", "annie", "secret1");
            // quit ends the run, leaving its saved session and account data in DataFolder for the
            // next HostRun.
            run.Do("click Canvas/Home/OpenSettings", "wait 0.3", "click EditPhone", "type PhoneInput +1 555 0100", "click EditPhone", "wait 0.3", "quit");
            // Same DataFolder, so the saved session brings up home without signing in.
            var again = new HostRun(HubScenes.App, null, run.DataFolder).Do("wait 1.5");
            Assert.True(again.Shown("Canvas/Home"));
            // The 2 second wait covers the app reload that Logout starts, before the auth form is
            // used.
            again.Do("click Canvas/Home/OpenSettings", "wait 0.3", "click Logout", "wait 2",
                "type Canvas/Auth/Email ann@example.com", "type Canvas/Auth/Password wrong12", "click Canvas/Auth/Login", "wait 0.2");
            Assert.Equal("Invalid email address or password", Message(again));
            again.Do("type Canvas/Auth/Password secret1", "click Canvas/Auth/Login", "wait 0.2", "click Canvas/Home/OpenSettings", "wait 0.3");
            Assert.Equal("annie", again.Find<UnityEngine.UI.Text>("UserName").text);
            // The phone set in the first run comes back from the stored account after a fresh
            // sign-in.
            Assert.Equal("+1 555 0100", again.Find<UnityEngine.UI.Text>("UserPhone").text);
        }

        [Fact]
        public void SignedInAndOfflineTheNextStartShowsHomeAndACachedGame()
        {
            // Opening the game once while online lets it be saved in DataFolder before quit.
            var run = Start().Do("click Canvas/Auth/Anonymous", "wait 0.2", "click Canvas/Home/Games/ISawZombie", "wait 1.5", "quit");
            // The network is cut before the app has had time to start, so home and the game can
            // only come from the saved session and cache.
            var again = new HostRun(HubScenes.App, null, run.DataFolder).Do("net offline", "wait 1.5");
            Assert.True(again.Shown("Canvas/Home"));
            again.Do("click Canvas/Home/Games/ISawZombie", "wait 1.5");
            Assert.Equal("ZombieMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void LogoutEndsTheSessionsAndReloadsTheApp()
        {
            var run = Start().Do("click Canvas/Auth/Anonymous", "wait 0.2", "click Canvas/Home/OpenSettings", "wait 0.3",
                "click LinkFacebook", "wait 0.1", "click FacebookLoginDialog/Continue", "wait 1", "click Logout", "wait 0.5");
            Assert.False(FB.IsLoggedIn);
            Assert.False(PlayFabClientAPI.IsClientLoggedIn());
            // The only account is the anonymous one from the start; Logout strips its custom ids.
            Assert.Empty(PlayFabStandIn.Accounts.Single().CustomIds);
            Assert.Contains("log: Signout detected, reloading app", run.Output.ToString());
            // The reload needs more than the earlier 0.5 second wait; after 1.5 more seconds the
            // auth screen is back.
            run.Do("wait 1.5");
            Assert.True(run.Shown("Canvas/Auth"));
        }

        [Fact]
        public void GameContextUserDataIsKeptUnderItsContextId()
        {
            var run = Start().Do("click Canvas/Auth/Anonymous", "wait 0.2");
            var context = new AssetBundleLoadingContext { contextId = "isawzombie", basePath = "bundles", buildVersionString = "1.0", activeBundleVariants = new string[0] };
            // The factory builds a game context from the bundle context; its user-data service
            // keeps that context's keys.
            var data = HostRun.App<GameContextFacade.Factory>().Create(context).userDataService;
            // Keys are stored as contextId:key, so score becomes isawzombie:score in the account
            // data; the wait lets the write arrive.
            data.SetUserData(new Dictionary<string, string> { { "score", "5" } }).Subscribe(_ => { });
            run.Do("wait 0.1");
            Assert.Equal("5", PlayFabStandIn.Accounts.Single().Data["isawzombie:score"].Value);
            Dictionary<string, string> read = null;
            // Reading back yields the bare key with the context prefix removed.
            data.GetUserData(new[] { "score" }).Subscribe(d => read = d);
            run.Do("wait 0.1");
            Assert.Equal(new Dictionary<string, string> { { "score", "5" } }, read);
        }

        [Fact]
        public void NavigationBarFollowsEventsSwipesAndSceneChanges()
        {
            var run = Start();
            Assert.False(run.Shown("Canvas/NavigationBar"));
            var events = HostRun.App<EventManager>();
            // The show and hide events take effect at once, with no wait needed.
            events.TriggerEvent("showToyboxNavBar", null);
            Assert.True(run.Shown("Canvas/NavigationBar"));
            events.TriggerEvent("hideToyboxNavBar", null);
            Assert.False(run.Shown("Canvas/NavigationBar"));
            // The two swipe commands differ only in the sign of the vertical move: the negative
            // one shows the bar and the positive one hides it.
            run.Do("touch2 300 600 400 600 0 -300 0.1");
            Assert.True(run.Shown("Canvas/NavigationBar"));
            run.Do("touch2 300 600 400 600 0 300 0.1");
            Assert.False(run.Shown("Canvas/NavigationBar"));
            // The swipe still works once the game's menu scene is active.
            run.Do("click Canvas/Auth/Anonymous", "wait 0.2", "click Canvas/Home/Games/ISawZombie", "wait 1.5", "touch2 300 600 400 600 0 -300 0.1");
            Assert.Equal("ZombieMenu", SceneManager.GetActiveScene().name);
            Assert.True(run.Shown("Canvas/NavigationBar"));
            run.Do("touch2 300 600 400 600 0 300 0.1");
            Assert.False(run.Shown("Canvas/NavigationBar"));
            run.Do("touch2 300 600 400 600 0 -300 0.1");
            // Making the Bootstrap scene active hides the bar, even though the swipe just before
            // had shown it.
            SceneManager.LoadScene(HubScenes.Bootstrap, LoadSceneMode.Additive);
            run.Do("wait 0.1");
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(HubScenes.Bootstrap));
            Assert.False(run.Shown("Canvas/NavigationBar"));
        }

        [Fact]
        public void GoingOfflineAndOnlineFiresTheReachabilitySignals()
        {
            var run = Start();
            var seen = new List<string>();
            HostRun.App<ReachabilityLostSignal>().Listen(() => seen.Add("lost"));
            HostRun.App<ReachabilityVerifiedSignal>().Listen(() => seen.Add("verified"));
            HostRun.App<ReachabilityChangedSignal>().Listen((a, b) => seen.Add(a.Value + ">" + b.Value));
            run.Do("net offline", "wait 0.1", "net online", "wait 0.1");
            // Going offline fires the change before lost; coming back passes through
            // PendingVerification and fires verified last.
            Assert.Equal(new[] { "NetVerified>Offline", "lost", "Offline>PendingVerification", "PendingVerification>NetVerified", "verified" }, seen);
        }

        [Fact]
        public void FailedRequestsGoToTheErrorHandlerAndTheLog()
        {
            var run = Start();
            var errors = new List<string>();
            HostRun.App<ErrorHandlerSignal>().Listen((message, error) => errors.Add(message));
            run.Do("type Canvas/Auth/Email nobody@example.com", "type Canvas/Auth/Password secret1", "click Canvas/Auth/Login", "wait 0.2");
            // The unknown e-mail reaches the error handler once and is also logged with an error
            // prefix.
            Assert.Equal(new[] { "Invalid email address or password" }, errors);
            Assert.Contains("error: Exception: Invalid email address or password", run.Output.ToString());
        }
    }
}
