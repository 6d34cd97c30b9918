// The hub's scenes and prefabs: the project context (the app installer, the game loader kept
// across loads), the app UI scene "Toybox" (the app's first scene: splash, onboarding, auth and
// home panels, the settings view, the navigation bar), the "Bootstrap" scene that a game load
// passes through, and the "Loader" scene that shows a game's loading.
using _Common;
using _Common.AssetBundles;
using _Common.UI;
using _Toybox.UI;
using Capsules;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Hosting;
using UnityEngine.UI;
using Zenject;

namespace Host.Scenes
{
    public static class HubScenes
    {
        public const string App = "Toybox";
        public const string Bootstrap = "Bootstrap";
        public const string Loader = "Loader";

        public static void Register()
        {
            // ProjectContextPrefab runs right here, when Register is called, so the prefab is
            // built once and stored under the key "ProjectContext"; the three scenes only hand
            // over builder delegates.
            Resources.Register("ProjectContext", ProjectContextPrefab());
            Engine.RegisterScene(App, BuildApp);
            // The lambda drops the value Build.MainCamera returns, because BuildApp and
            // BuildLoader are passed as plain void method groups; the Bootstrap scene gets nothing
            // but a main camera.
            Engine.RegisterScene(Bootstrap, () => Build.MainCamera());
            Engine.RegisterScene(Loader, BuildLoader);
        }

        static GameObject ProjectContextPrefab()
        {
            var root = Build.Prefab("ProjectContext");
            // Zenject runs only the installers in the context's Installers list, so the installer
            // component added next has no effect until it is put into that list.
            var context = root.AddComponent<ProjectContext>();
            var installer = root.AddComponent<ToyboxAppInstaller>();
            // The settings asset is looked up under "ToyboxSettings" while the prefab is built,
            // not when the context installs.
            installer.settings = Resources.Load<ToyboxSettings>("ToyboxSettings");
            // Each project context carries its own game context prefab, built by GameContextPrefab
            // below, in the installer's field.
            installer.gameContextPrefab = GameContextPrefab();
            context.Installers.Add(installer);
            var loader = Build.Object("GameLoaderManager", 0, 0, root.transform).AddComponent<GameLoaderManager>();
            // The console stays with the app across scene loads, so that it reaches the games too.
            Build.Object("TouchConsole", 0, 0, root.transform).AddComponent<TouchConsoleCommands>();
            // So do the navigation bar, which a game's pause dialog shows, and the swipe that shows it.
            Build.Object("TwoFingerSwipe", 0, 0, root.transform).AddComponent<TwoFingerSwipeActionEventTrigger>();
            // The navigation bar sits under its own Canvas child of the root rather than under a
            // scene's canvas.
            var bar = Build.Panel<UIPanelControl>("NavigationBar", Build.Object("Canvas", 0, 0, root.transform).transform, true);
            var navigation = bar.gameObject.AddComponent<AutoShowNavigationBar>();
            // The bar gets a prefab holding an EventSystem, not a live one; the app scene builds
            // its own EventSystem object separately.
            navigation.eventSystemPrefab = Build.Prefab("EventSystem");
            navigation.eventSystemPrefab.AddComponent<EventSystem>();
            root.AddComponent<ZenjectBinding>().Components = new Component[] { loader };
            return root;
        }

        static GameObject GameContextPrefab()
        {
            var root = Build.Prefab("GameContext");
            var context = root.AddComponent<GameObjectContext>();
            context.Installers.Add(root.AddComponent<GameContextInstaller>());
            // The facade is created inline inside the array, so the ZenjectBinding is the only
            // thing holding a reference to it here.
            root.AddComponent<ZenjectBinding>().Components = new Component[] { root.AddComponent<GameContextFacade>() };
            return root;
        }

        static void BuildApp()
        {
            var scene = Build.Object("SceneContext").AddComponent<SceneContext>();
            // The installer goes into the Installers list before its panel fields are set; the
            // list holds the component itself, so the assignments below still reach it.
            var flow = scene.gameObject.AddComponent<ApplicationUIFlowInstaller>();
            scene.Installers.Add(flow);
            Build.MainCamera().gameObject.AddComponent<AudioListener>();
            Build.Object("EventSystem").AddComponent<EventSystem>();
            Build.Object("DefaultSettings").AddComponent<LoadDefaultSettings>();

            var canvas = Build.Object("Canvas").transform;
            // Splash is the only one of the four flow panels built with the flag set to true;
            // onboarding, auth and home get false.
            flow.splashPanelControl = Build.Panel<UIPanelControl>("Splash", canvas, true);
            flow.onboardingPanelControl = Build.Panel<UIPanelControl>("Onboarding", canvas, false);
            flow.authPanelControl = Build.Panel<UIPanelControl>("Auth", canvas, false);
            flow.homePanelControl = Build.Panel<UIPanelControl>("Home", canvas, false);

            // SplashView is given only the splash and auth panels, not the onboarding or home
            // panels.
            var splash = flow.splashPanelControl.gameObject.AddComponent<SplashView>();
            splash.splashPanel = flow.splashPanelControl;
            splash.authPanel = flow.authPanelControl;

            var auth = flow.authPanelControl.gameObject.AddComponent<AuthView>();
            var a = auth.transform;
            auth.inpUserEmail = Build.Input("Email", a);
            auth.inpUserName = Build.Input("Username", a);
            auth.inpUserPassword = Build.Input("Password", a);
            auth.loginBtn = Build.Button("Login", a, "Sign in");
            auth.signupBtn = Build.Button("Signup", a, "Sign up");
            auth.facebookLoginBtn = Build.Button("Facebook", a, "Sign in with Facebook");
            auth.anonymousLoginBtn = Build.Button("Anonymous", a, "Play as guest");
            auth.txtMessage = Build.Label("Message", a);

            var home = flow.homePanelControl.transform;
            var games = Build.Object("Games", 0, 0, home).AddComponent<DashboardUIController>();
            // The entry prefab is a button with an empty label, built under its own prefab root
            // and not under the home panel.
            games.gameEntryPrefab = Build.Button("GameEntry", Build.Prefab("GameEntryPrefab").transform, "");
            var settings = BuildSettingsView(home);
            Build.Button("OpenSettings", home, "Settings").onClick.AddListener(() => settings.SetActive(true));
            // The Close button is built after BuildSettingsView returns, as a child of the page it
            // hides.
            Build.Button("CloseSettings", settings.transform, "Close").onClick.AddListener(() => settings.SetActive(false));

            BuildHomeComponents(home);
        }

        /// <summary>The home panel's small components: the two swiped pages, the scroll area, the
        /// object selector, a canvas group panel, the orientation, the audio settings and stopper,
        /// the animation sounds, and a rising-water floor with its hazards.</summary>
        static void BuildHomeComponents(Transform home)
        {
            var pages = Build.Object("Pages", 0, 0, home);
            // Both UniRx drag triggers are added to the Pages object before TwoPageVerticalSwipe,
            // so they sit on the same object as the swipe.
            pages.AddComponent<UniRx.Triggers.ObservableBeginDragTrigger>();
            pages.AddComponent<UniRx.Triggers.ObservableDragTrigger>();
            var swipe = pages.AddComponent<TwoPageVerticalSwipe>();
            // The top page is built with the flag set and the bottom one without it.
            swipe.panelTop = Build.Panel<UIPanelControl>("TopPage", pages.transform, true);
            swipe.panelBottom = Build.Panel<UIPanelControl>("BottomPage", pages.transform, false);

            var scroll = Build.Object("ScrollArea", 0, 0, home);
            scroll.AddComponent<ScrollRect>();
            // ScrollAreaStartPosition is added inline, and its TriggerScrollReset method is bound
            // straight to the button's click.
            Build.Button("ResetScroll", home, "Back to the top").onClick.AddListener(scroll.AddComponent<ScrollAreaStartPosition>().TriggerScrollReset);

            var widget = Build.Prefab("SelectorWidget");
            var widgetScript = widget.AddComponent<ObjectSelectorPanelWidget>();
            // The selected event is created here instead of being left at the field's default.
            widgetScript.OnSelected = new ObjectSelectorPanelWidget.SelectedEvent();
            // The Image has to be added before SelectorWidgetLook, whose state methods fetch it
            // with GetComponent.
            widget.AddComponent<Image>();
            widget.AddComponent<SelectorWidgetLook>();
            widget.AddComponent<Button>().onClick.AddListener(widgetScript.Press);
            var panel = Build.Object("Selector", 0, 0, home);
            panel.SetActive(false);
            var selector = panel.AddComponent<ObjectSelectorPanel>();
            selector.selectorWidgetPrefab = widget;
            // Both options are plain objects under home; the panel gets exactly these two.
            selector.selectableObjects = new[] { Build.Object("Option0", 0, 0, home), Build.Object("Option1", 0, 0, home) };
            selector.selectionListeners = new UnityEngine.Events.UnityEvent<GameObject>();
            // The panel's caller shows the chosen object's name.
            var selected = Build.Label("SelectedOption", home);
            // Example: choosing Option1 sets the label's text to "Option1".
            selector.selectionListeners.AddListener(option => selected.text = option.name);
            panel.SetActive(true);

            // The group panel is created inline, and only its Toggle method is kept, through the
            // button's listener.
            Build.Button("ToggleGroup", home, "Toggle panel").onClick.AddListener(Build.Panel<CanvasGroupControl>("GroupPanel", home, true).Toggle);
            Build.Object("Orientation", 0, 0, home).AddComponent<SetScreenOrientation>().orientation = ScreenOrientation.Portrait;
            var audio = Build.Object("Audio", 0, 0, home);
            var volumes = audio.AddComponent<AudioSettingsService>();
            // Each slider passes its float value to the matching setter on the one
            // AudioSettingsService.
            VolumeSlider("MusicVolume", home, volumes.SetMusicVolume);
            VolumeSlider("SFXVolume", home, volumes.SetSFXVolume);
            var sounds = audio.AddComponent<AnimationSounds>();
            // Each AddComponent call adds a new AudioSource, so the two splash sounds and the die
            // sound each get a source of their own.
            sounds.splash = audio.AddComponent<AudioSource>();
            sounds.splash2 = audio.AddComponent<AudioSource>();
            sounds.die = audio.AddComponent<AudioSource>();
            Build.Button("PlaySplash", home, "Splash").onClick.AddListener(sounds.PlaySplashSound);
            Build.Button("PlaySplash2", home, "Splash 2").onClick.AddListener(sounds.PlaySplashSound2);
            Build.Button("PlayDead", home, "Dead").onClick.AddListener(sounds.PlayDeadSound);
            var floor = Build.Object("RisingWater", 0, 0, home);
            // As with the selector panel, the floor stays inactive until its interval and its
            // three hazards are set, so RisingWaterFloor starts with them in place.
            floor.SetActive(false);
            floor.AddComponent<RisingWaterFloor>().triggerInterval = 2f;
            // The loop makes Hazard0, Hazard1 and Hazard2, each with its own TriggerAnimator, as
            // children of the floor.
            for (int i = 0; i < 3; i++) Build.Object("Hazard" + i, 0, 0, floor.transform).AddComponent<TriggerAnimator>();
            floor.SetActive(true);
        }

        static void VolumeSlider(string name, Transform parent, UnityEngine.Events.UnityAction<float> setVolume)
        {
            var slider = Build.Ui<Slider>(name, parent);
            // The value is set before the listener is added, so putting it at 1 calls no setter.
            // With the Slider's default range of 0 to 1, each slider starts at full volume.
            slider.value = 1f;
            slider.onValueChanged.AddListener(setVolume);
        }

        /// <summary>
        /// Builds an input with a ValidatedInputField holding the given pattern, and hands the
        /// validator back through the out parameter. The input is non-interactable unless the
        /// caller passes true, which only the confirm-password field does.
        /// </summary>
        static InputField ValidatedInput(string name, Transform parent, string pattern, out ValidatedInputField validator, bool interactable = false)
        {
            var input = Build.Input(name, parent, interactable);
            validator = input.gameObject.AddComponent<ValidatedInputField>();
            validator.pattern = pattern;
            return input;
        }

        static GameObject BuildSettingsView(Transform home)
        {
            var page = Build.Object("Settings", 0, 0, home);
            var t = page.transform;
            var view = page.AddComponent<SettingsView>();
            view.txtUserNameDisplay = Build.Label("UserName", t);
            view.txtUserEmailDisplay = Build.Label("UserEmail", t);
            view.txtUserPhoneDisplay = Build.Label("UserPhone", t);

            // The phone pattern takes an optional plus and then 7 to 15 digits or spaces; for
            // example "+123 4567" has 8 after the plus.
            view.inpUserPhone = ValidatedInput("PhoneInput", t, @"\+?[0-9 ]{7,15}", out view.inpUserPhoneValidator);
            view.editPhoneBtn = Build.Button("EditPhone", t, "Edit phone");

            var account = Build.Object("AccountInfo", 0, 0, t).transform;
            // Usernames are 3 to 20 letters, digits or underscores; passwords are any 6 to 100
            // characters other than a newline.
            view.inpUserName = ValidatedInput("UsernameInput", account, @"[A-Za-z0-9_]{3,20}", out view.inpUserNameValidator);
            view.inpUserPassword = ValidatedInput("PasswordInput", account, @".{6,100}", out view.inpUserPasswordValidator);
            var confirmRow = Build.Object("ConfirmRow", 0, 0, account);
            // The confirmation is shown by showing its row.
            view.inpConfirmPassword = ValidatedInput("ConfirmPasswordInput", confirmRow.transform, @".{6,100}", out view.inpConfirmPasswordValidator, true);
            // The confirmation's validator is linked to the password input it must equal.
            view.inpConfirmPasswordValidator.mustMatch = view.inpUserPassword;
            confirmRow.SetActive(false);
            view.inpUserEmail = ValidatedInput("EmailInput", account, @"[^@\s]+@[^@\s]+\.[^@\s]+", out view.inpUserEmailValidator);
            view.addAccountInfoBtn = Build.Button("AddAccountInfo", account, "Add e-mail and password");

            view.linkFBButton = Build.Button("LinkFacebook", t, "Link Facebook").gameObject;
            view.unlinkFBButton = Build.Button("UnlinkFacebook", t, "Unlink Facebook").gameObject;
            view.btnTOS = Build.Button("TermsOfService", t, "Terms of service");
            view.btnPrivPol = Build.Button("PrivacyPolicy", t, "Privacy policy");
            view.btnSupport = Build.Button("Support", t, "Support");
            view.btnReqPsswdReset = Build.Button("ResetPassword", t, "Reset password");
            // Among these buttons, only the password reset gets a listener here; the others are
            // only handed to the view.
            view.btnReqPsswdReset.onClick.AddListener(view.RequestPasswordRetrieve);
            view.logoutBtn = Build.Button("Logout", t, "Log out");

            var loader = Build.Object("Loading", 0, 0, t);
            view.loaderUI = loader.AddComponent<LoaderWithErrorDisplay>();
            view.loaderUI.myCanvasGroup = loader.AddComponent<CanvasGroup>();
            view.loaderUI.spinnerAnimation = Build.Object("Spinner", 0, 0, loader.transform);
            view.loaderUI.errorDisplay = Build.Object("Error", 0, 0, loader.transform);
            view.loaderUI.errorOut = Build.Label("ErrorText", view.loaderUI.errorDisplay.transform);
            view.loaderUI.closeButton = Build.Button("Close", loader.transform, "Close");
            // The loader is hidden once all its parts are built.
            loader.SetActive(false);

            Build.Button("FacebookSignOn", t, "Continue with Facebook").gameObject.AddComponent<FBLoginUISignalTrigger>();
            // The page is deactivated before StopAllAudio is added, so that component's Awake and
            // OnEnable wait until OpenSettings shows the page.
            page.SetActive(false);
            // Opening the settings stops what plays.
            Build.Object("StopAllAudio", 0, 0, t).AddComponent<StopAllAudio>();
            // The returned page is what the OpenSettings and CloseSettings listeners in BuildApp
            // show and hide.
            return page;
        }

        static void BuildLoader()
        {
            Build.MainCamera();
            var canvas = Build.Object("Canvas").transform;
            // A Filled image draws only the share given by its fillAmount, so the bar can show
            // partial progress.
            Build.Ui<Image>("progressBar", canvas).type = Image.Type.Filled;
            Build.Label("progressText", canvas);

            var error = Build.Panel<UIPanelControl>("ErrorUI", canvas, false);
            Build.Label("Text", error.transform, "Something went wrong.");
            Build.Button("Button", error.transform, "Restart");

            var alert = Build.Panel<UIPanelControl>("AlertUI", canvas, false);
            var dialog = Build.Object("Dialog", 0, 0, alert.transform).transform;
            Build.Label("Text", dialog);
            // The alert's OK button closes the alert through its TransitionOut.
            Build.Button("Button", dialog, "OK").onClick.AddListener(alert.TransitionOut);
        }
    }

    /// <summary>The selector widget's look: tinted while selected or pressed, plain otherwise.</summary>
    public class SelectorWidgetLook : SelectorWidgetStateListener
    {
        public override void SelectedState() { GetComponent<Image>().color = Color.green; }
        public override void PressedState() { SelectedState(); }
        public override void DeselectedState() { GetComponent<Image>().color = Color.white; }
    }
}
