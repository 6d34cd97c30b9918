/*
 * Awake subscribes each button's click stream. Login and signup fire their request signals with
 * credentials read at click time, plus two callbacks: success clears the message line, and failure
 * writes the given text into it. Facebook login fires its signal with just those callbacks. The
 * anonymous button calls the identity service directly. It fires the anonymous sign-on signal on
 * success, or reports the error and shows its message.
 */
namespace _Toybox.UI
{
    using _Common.Auth;
    using _Common.Logging.Signals;
    using _Common.Signals;
    using _Common.UI.Signals.Authentication;
    using System;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    /// <summary>
    /// The auth panel: its buttons fire the sign-in and sign-up requests with what is typed, or
    /// start an anonymous sign-in; a refusal shows its message.
    /// </summary>
    public class AuthView : MonoBehaviour
    {
        public InputField inpUserEmail;
        public InputField inpUserName;
        public InputField inpUserPassword;
        public Button loginBtn;
        public Button signupBtn;
        public Button facebookLoginBtn;
        public Button anonymousLoginBtn;
        public Text txtMessage;

        [Inject]
        private UIRequestLoginSignal loginSignal;
        [Inject]
        private UIRequestSignupSignal signupSignal;
        [Inject]
        private UIRequestFacebookLoginSignal facebookLoginSignal;
        [Inject]
        private UserIdentityService userIdentityService;
        [Inject]
        private AuthStatusAnonymousSignOnSignal anonymousSignOnSignal;
        [Inject]
        private ErrorHandlerSignal errorSignal;

        private void Awake()
        {
            loginBtn.OnClickAsObservable().Subscribe(_ =>
                loginSignal.Fire(Credentials(), res => ShowMessage(string.Empty), ShowMessage));
            signupBtn.OnClickAsObservable().Subscribe(_ =>
                signupSignal.Fire(Credentials(), res => ShowMessage(string.Empty), ShowMessage));
            facebookLoginBtn.OnClickAsObservable().Subscribe(_ =>
                facebookLoginSignal.Fire(res => ShowMessage(string.Empty), ShowMessage));
            // Every click opens a new sign-in subscription, so repeated clicks start overlapping
            // requests.
            anonymousLoginBtn.OnClickAsObservable().Subscribe(_ =>
                userIdentityService.AnonymousLogin().Subscribe(
                    res => anonymousSignOnSignal.Fire(),
                    err =>
                    {
                        // The failure goes to the shared error handler and is also shown on this
                        // panel.
                        errorSignal.Fire(err.Message, err);
                        ShowMessage(err.Message);
                    }));
        }

        private IValue<UserAuthData> Credentials()
        {
            // The credentials are built name first, then e-mail, then password, unlike the field
            // order above. The texts are taken as typed, empty ones included.
            return new IValue<UserAuthData>(new UserAuthData(inpUserName.text, inpUserEmail.text, inpUserPassword.text));
        }

        private void ShowMessage(string message)
        {
            txtMessage.text = message;
        }
    }
}
