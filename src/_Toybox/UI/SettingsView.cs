/*
 * Drives a settings screen that shows the signed-in player's name, email and phone, links or
 * unlinks Facebook, and runs step-by-step forms for editing the phone and for adding a username,
 * email and password. Awake wires the buttons and builds the game context whose identity and
 * user-data services the sign-up, user-data and refresh methods use, so those methods need Awake
 * to have run. Both edit forms are chains of one-shot subscriptions that unlock fields as
 * validation passes. They rebind themselves after a failed submit, and the phone form also rebinds
 * after a successful one. OnEnable and every finished edit refresh the displayed values through
 * UpdateFields.
 */
namespace _Toybox.UI
{
    using _Common;
    using _Common.Signals;
    using _Common.UI;
    using _Common.UI.Signals.Authentication;
    using _Content.Scripts.PlayFabLogic;
    using Opencoding.CommandHandlerSystem;
    using PlayFab;
    using PlayFab.SharedModels;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;
    using Facebook.Unity;
    using PlayFab.ClientModels;
    using Toybox;

    public class SettingsView : MonoBehaviour
    {
        public GameObject linkFBButton;

        public GameObject unlinkFBButton;

        public Button btnTOS;

        public Button btnPrivPol;

        public Button btnSupport;

        public Button btnReqPsswdReset;

        public Text txtUserNameDisplay;
        public Text txtUserEmailDisplay;
        public Text txtUserPhoneDisplay;

        public InputField inpUserName;
        public InputField inpUserEmail;
        public InputField inpUserPassword;
        public InputField inpConfirmPassword;
        public InputField inpUserPhone;

        /// <summary>
        /// Each validator is paired with the input field of the same name above. The flows switch
        /// validationIsOn to control when it checks, and read IsInputValid's Value to lock the
        /// buttons.
        /// </summary>
        public ValidatedInputField inpUserNameValidator;
        public ValidatedInputField inpUserEmailValidator;
        public ValidatedInputField inpUserPasswordValidator;
        public ValidatedInputField inpConfirmPasswordValidator;
        public ValidatedInputField inpUserPhoneValidator;

        public Button addAccountInfoBtn;
        public Button editPhoneBtn;
        public Button logoutBtn;

        public LoaderWithErrorDisplay loaderUI;

        [Inject]
        private readonly ToyboxSettings m_ToyboxSettings;

        private void Awake()
        {
            BindLogoutAction();
            BindEditPhoneUIAction();
            BindEditAccountUIAction();

            btnTOS.OnClickAsObservable().Subscribe(_ =>
                 Application.OpenURL("http://www.google.com"));

            btnPrivPol.OnClickAsObservable().Subscribe(_ =>
                 Application.OpenURL("http://www.google.com"));

            btnSupport.OnClickAsObservable().Subscribe(_ =>
                Application.OpenURL("http://www.google.com"));

            linkFBButton.GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
            LinkFacebookAccount());

            unlinkFBButton.GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
            UnlinkFacebookAccount());

            // Relies on m_ToyboxSettings and contextFactory being injected before Awake. The
            // resulting _ctx serves the sign-up, user-data and refresh calls, including the
            // refresh that OnEnable starts.
            _ctx = contextFactory.Create(m_ToyboxSettings.toyboxAppBundleLoadingContext);
        }

        [Inject]
        private GameContextFacade.Factory contextFactory;

        private GameContextFacade _ctx;

        [Inject]
        public UIRequestAccountRecoverySignal _accRecoveryRequestSignal;

        /// <summary>
        /// Disables its button and shows the loader until the recovery signal answers. The email
        /// text fills both of the first two UserAuthData values. On success the loader is hidden
        /// again; on error it stays visible and shows the error. The button is re-enabled either
        /// way.
        /// </summary>
        public void RequestPasswordRetrieve()
        {
            btnReqPsswdReset.interactable = false;
            loaderUI.gameObject.SetActive(true);
            loaderUI.Loading();
            _accRecoveryRequestSignal.Fire(
            new IValue<UserAuthData>(new UserAuthData(inpUserEmail.text, inpUserEmail.text, inpUserPassword.text)),
            (res) =>
            {
                loaderUI.Idle();
                loaderUI.Success();
                loaderUI.gameObject.SetActive(false);
                btnReqPsswdReset.interactable = true;
            },
            (err) =>
            {
                loaderUI.Error(err);
                btnReqPsswdReset.interactable = true;
            }
                );
        }

        [Inject]
        private UIRequestLogoutSignal logoutSignal;

        /// <summary>
        /// Unlike the edit flows, this binding has no Take(1), so it stays active. The button is
        /// locked only while a logout request is in flight and is unlocked on either outcome.
        /// </summary>
        private void BindLogoutAction()
        {
            logoutBtn
                .OnClickAsObservable()
                .Subscribe(_ =>
                {
                    logoutBtn.interactable = false;
                    logoutSignal.Fire(
                    () =>
                    {
                        logoutBtn.interactable = true;
                    },
                    (err) =>
                    {
                        logoutBtn.interactable = true;
                    });
                });
        }

        /// <summary>
        /// Two-click flow: the first click unlocks the phone input and turns on its validation, and
        /// the second click submits. Both clicks use Take(1), so after the request finishes the
        /// method calls itself again to listen for a new first click; without that, the button
        /// would stop responding.
        /// </summary>
        private void BindEditPhoneUIAction()
        {
            editPhoneBtn
                .OnClickAsObservable()
                .Take(1)
                .Subscribe(_ =>
                {
                    editPhoneBtn.interactable = false;
                    inpUserPhone.interactable = true;
                    inpUserPhoneValidator.validationIsOn = true;

                    // While editing, the button's interactable state follows the validator, so the
                    // second click is only possible while the phone input is valid.
                    var btnLockReferences = inpUserPhoneValidator
                        .ObserveEveryValueChanged(validator => validator.IsInputValid)
                        .Subscribe(valid => editPhoneBtn.interactable = valid.Value);

                    editPhoneBtn
                        .OnClickAsObservable()
                        .Take(1)
                        .Subscribe(_2 =>
                        {
                            inpUserPhoneValidator.validationIsOn = false;
                            // Stops the validator watcher before locking the button; otherwise the
                            // watcher could re-enable the button while the request runs.
                            btnLockReferences.Dispose();
                            editPhoneBtn.interactable = false;
                            inpUserPhone.interactable = false;
                            Debug.Log("Submitting new user phone.");

                            AddPhoneNumber()
                                .Subscribe(
                                _3 =>
                                {
                                    Debug.Log("User phone succesfully edited.");
                                    // Copies the input to the display before clearing it; swapping
                                    // these two lines would show an empty phone.
                                    txtUserPhoneDisplay.text = inpUserPhone.text;
                                    inpUserPhone.text = string.Empty;
                                    editPhoneBtn.interactable = true;
                                    inpUserPhone.interactable = false;
                                    inpUserPhoneValidator.validationIsOn = false;
                                    UpdateFields();
                                    BindEditPhoneUIAction();
                                },
                                err =>
                                {
                                    Debug.Log("Error editing user phone.");
                                    Debug.LogError(err.Message);
                                    editPhoneBtn.interactable = true;
                                    inpUserPhone.interactable = false;
                                    inpUserPhoneValidator.validationIsOn = false;
                                    UpdateFields();
                                    BindEditPhoneUIAction();
                                });
                        });
                });
        }

        /// <summary>
        /// Unlocks the account fields in sequence: the first click opens the username, a passing
        /// username opens the password and its confirmation, and passing both opens the email.
        /// Submitting is a further Take(1) click, so the error path calls this method again to
        /// restart the whole flow.
        /// </summary>
        private void BindEditAccountUIAction()
        {
            addAccountInfoBtn
                .OnClickAsObservable()
                .Take(1)
                .Subscribe(_ =>
                {
                    addAccountInfoBtn.interactable = false;
                    inpUserName.interactable = true;
                    inpUserNameValidator.validationIsOn = true;

                    var usernameFilledReferences =
                        inpUserNameValidator
                            .ObserveEveryValueChanged(validator => validator.IsInputValid);

                    var passwordFilledReferences =
                        inpUserPasswordValidator
                            .ObserveEveryValueChanged(validator => validator.IsInputValid);

                    var confirmPasswordFilledReferences =
                        inpConfirmPasswordValidator
                            .ObserveEveryValueChanged(validator => validator.IsInputValid);

                    var emailFilledReferences =
                        inpUserEmailValidator
                            .ObserveEveryValueChanged(validator => validator.IsInputValid);

                    inpUserNameValidator
                        .ValidationPassedAsObservable
                        .Take(1)
                        .Subscribe(__ =>
                        {
                            inpUserPassword.interactable = true;
                            inpConfirmPassword.transform.parent.gameObject.SetActive(true);
                            inpUserPasswordValidator.validationIsOn = true;
                            inpConfirmPasswordValidator.validationIsOn = true;
                        });

                    Observable
                        .WhenAll(
                            inpUserPasswordValidator.ValidationPassedAsObservable.Take(1).AsUnitObservable(),
                            inpConfirmPasswordValidator.ValidationPassedAsObservable.Take(1).AsUnitObservable()
                        )
                        .Subscribe(__ =>
                        {
                            inpUserEmail.interactable = true;
                            inpUserEmailValidator.validationIsOn = true;
                        });

                        // CombineLatest emits only after all four validator streams have produced
                        // a value. It then sets the button from all four being valid: for example,
                        // a valid username, password and email with an invalid confirmation leaves
                        // the button disabled.
                        var submitLock = Observable.CombineLatest(
                            usernameFilledReferences,
                            passwordFilledReferences,
                            confirmPasswordFilledReferences,
                            emailFilledReferences,
                            (usernameValid, passwordValid, confirmPasswordValid, emailValid) =>
                                usernameValid.Value &&
                                passwordValid.Value &&
                                confirmPasswordValid.Value &&
                                emailValid.Value
                            )
                        .Subscribe(allValid => addAccountInfoBtn.interactable = allValid);

                    // Once each of the four fields has finished editing at least once, submit
                    // follows the four validators.
                    Observable
                        .WhenAll(
                            inpUserName.OnEndEditAsObservable().Take(1).AsUnitObservable(),
                            inpUserEmail.OnEndEditAsObservable().Take(1).AsUnitObservable(),
                            inpUserPassword.OnEndEditAsObservable().Take(1).AsUnitObservable(),
                            inpConfirmPassword.OnEndEditAsObservable().Take(1).AsUnitObservable())
                        .Subscribe(__ => addAccountInfoBtn.interactable =
                            inpUserNameValidator.IsInputValid.Value &&
                            inpUserPasswordValidator.IsInputValid.Value &&
                            inpConfirmPasswordValidator.IsInputValid.Value &&
                            inpUserEmailValidator.IsInputValid.Value);

                    addAccountInfoBtn
                        .OnClickAsObservable()
                        .Take(1)
                        .Subscribe(__ =>
                        {
                            // Only submitLock is disposed. The other observers in this flow are
                            // not disposed here.
                            submitLock.Dispose();
                            Debug.Log("Submitting new user account info.");
                            // AddEmailPassword reads the three input texts when it is called, so
                            // LockUserAccountInputs below can clear them without changing what is
                            // sent.
                            AddEmailPassword()
                                    .Subscribe(
                                __2 =>
                                {
                                    Debug.Log("User account info succesfully edited.");
                                    addAccountInfoBtn.gameObject.SetActive(false);
                                    UpdateFields();
                                },
                                err =>
                                {
                                    Debug.Log("Error editing user account info.");
                                    Debug.LogError(err.Message);
                                    UpdateFields();
                                    // After an error the inputs stay cleared and locked; the
                                    // re-enabled button and the rebinding let the user start again
                                    // from the first click.
                                    addAccountInfoBtn.interactable = true;
                                    BindEditAccountUIAction();
                                },
                                onCompleted: () =>
                                {
                                    Debug.Log("Editing user account info onCompleted.");
                                });
                            // Runs right after the request starts rather than in its callbacks, so
                            // the fields are locked whether the sign-up later succeeds or fails.
                            LockUserAccountInputs();
                        });
                });
        }

        /// <summary>
        /// Puts the account form back in the locked state that the steps of BindEditAccountUIAction
        /// unlock: validation off, text cleared, fields disabled and the confirmation row hidden.
        /// </summary>
        private void LockUserAccountInputs()
        {
            inpUserNameValidator.validationIsOn = false;
            inpUserPasswordValidator.validationIsOn = false;
            inpConfirmPasswordValidator.validationIsOn = false;
            inpUserEmailValidator.validationIsOn = false;
            inpUserName.text = string.Empty;
            inpUserEmail.text = string.Empty;
            inpUserPassword.text = string.Empty;
            inpConfirmPassword.text = string.Empty;
            inpUserName.interactable = false;
            inpUserEmail.interactable = false;
            inpUserPassword.interactable = false;
            inpConfirmPassword.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Unity runs Awake before OnEnable, so _ctx exists when this refresh starts. It repeats
        /// each time the object is enabled.
        /// </summary>
        private void OnEnable()
        {
            UpdateFields();
            CheckFBAuthState();
        }

        /// <summary>
        /// Shows exactly one of the two buttons, chosen by the Facebook SDK's login state.
        /// </summary>
        public void CheckFBAuthState()
        {
            unlinkFBButton.SetActive(FB.IsLoggedIn);
            linkFBButton.SetActive(!FB.IsLoggedIn);
        }

        [Inject]
        private UIRequestFacebookLinkSignal facebookLinkRequestSignal;

        [Inject]
        private UIRequestFacebookLogoutSignal facebookUnlinkRequestSignal;

        /// <summary>
        /// Rechecks the buttons only on success; the empty error handler leaves them as they were.
        /// UnlinkFacebookAccount below follows the same pattern.
        /// </summary>
        public void LinkFacebookAccount()
        {
            facebookLinkRequestSignal.Fire(delegate
            {
                CheckFBAuthState();
            }, delegate (string err)
            {
            });
        }

        public void UnlinkFacebookAccount()
        {
            facebookUnlinkRequestSignal.Fire(delegate
            {
                CheckFBAuthState();
            }, delegate (string err)
            {
            });
        }

        /// <summary>
        /// Passes email, username and password to Signup in that order, using whatever the inputs
        /// hold at the moment of the call.
        /// </summary>
        public IObservable<PlayFabResultCommon> AddEmailPassword()
        {
            return _ctx
                .userIdentityService
                .Signup(
                        inpUserEmail.text,
                        inpUserName.text,
                        inpUserPassword.text
                    );
        }

        /// <summary>
        /// Stores the phone under the key profile_phone with private permission; GetPhoneNumber
        /// reads the same key back.
        /// </summary>
        public IObservable<Unit> AddPhoneNumber()
        {
            return _ctx
                .userDataService
                .SetUserData(new Dictionary<string, string>()
                {
                    { "profile_phone", inpUserPhone.text },
                }, UserDataPermission.Private);
        }

        public IObservable<string> GetPhoneNumber()
        {
            return _ctx
                .userDataService
                .GetUserData(
                    new List<string>()
                    {
                        "profile_phone"
                    }
                )
                .Select(
                    dt =>
                    {
                        // The key must match the one AddPhoneNumber writes. Because out_val is an
                        // out argument, TryGetValue assigns it whether or not the key is found.
                        string out_val = string.Empty;
                        dt.TryGetValue("profile_phone", out out_val);
                        return out_val;
                    });
        }

        public void UpdateFields()
        {
            // StartCoroutine runs UpdateUI up to its first yield at once, and UpdateUI has no
            // earlier yield, so the subscriptions are made during this call.
            StartCoroutine(UpdateUI());
        }

        public IEnumerator UpdateUI()
        {
            // Nothing is refreshed while the PlayFab client is not logged in. Each call that
            // passes this check adds new subscriptions to the three sources below.
            if (PlayFabClientAPI.IsClientLoggedIn() && gameObject != null)
            {
                _ctx
                    .userIdentityService
                    .HasUsernameEmailPassword
                    .Subscribe(hasIt =>
                    {
                        // Unity's == null is also true for destroyed objects, so a result that
                        // arrives after the view is destroyed is skipped here and in the checks
                        // below.
                        if (addAccountInfoBtn != null)
                        {
                            // The add-account button is shown only when the account lacks a
                            // username, email and password.
                            addAccountInfoBtn.gameObject.SetActive(!hasIt);
                        }
                    });

                _ctx
                    .userIdentityService
                    .UserAccountInfo
                    .Subscribe(acc =>
                    {
                        if (txtUserNameDisplay != null)
                        {
                            // Falls back from username to Facebook ID to empty: an account with no
                            // username but with Facebook info shows its Facebook ID.
                            txtUserNameDisplay.text = acc.Username ?? (acc.FacebookInfo == null ? string.Empty : acc.FacebookInfo.FacebookId);
                        }
                        if (txtUserEmailDisplay != null)
                        {
                            txtUserEmailDisplay.text = acc.PrivateInfo == null ? string.Empty : acc.PrivateInfo.Email;
                        }
                    });

                GetPhoneNumber()
                    .Subscribe(phoneNumber =>
                    {
                        if (txtUserPhoneDisplay != null)
                        {
                            txtUserPhoneDisplay.text = phoneNumber;
                        }
                    });
            }
            yield break;
        }
    }
}
