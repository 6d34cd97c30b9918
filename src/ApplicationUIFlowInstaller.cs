/*
 * Connects authentication signals to panel changes through Zenject. Identified sign-on, sign-up
 * and anonymous sign-on each hide the splash, onboarding and auth panels and show the home panel.
 * Sign-out resolves the app loader and reloads the first scene. One second after Start, the
 * splashSequenceBegin event is fired through the injected event manager.
 */
using UnityEngine;
using Zenject;
using _Common.Networking;
using _Common;

using _Common.Auth;
using _Common.Analytics._AdBreakSmart;
using Toybox.Common;
using _Common.Ads;
using _Common._Analytics;

public class ApplicationUIFlowInstaller : MonoInstaller
{
	public UIPanelControl splashPanelControl;
	public UIPanelControl onboardingPanelControl;
	public UIPanelControl authPanelControl;
    public UIPanelControl homePanelControl;

    [Inject] EventManager eventManager;

    public override void InstallBindings()
    {
		Container.BindSignal<AuthStatusIdentifiedSignOnSignal>()
			.To(() => {
				Debug.Log("Identified signon detected, transitioning to home panel");
				BringInHomePanel();
			});
		
		Container.BindSignal<AuthStatusSignedUpSignal>()
            .To(()=>{
                Debug.Log("Signup detected, transitioning to home panel");
                BringInHomePanel();
            });

        Container.BindSignal<AuthStatusAnonymousSignOnSignal>()
            .To(()=>{
                Debug.Log("Anonymous signon detected, transitioning to home panel");
                BringInHomePanel();
            });

        Container.BindSignal<AuthStatusSignedOutSignal>()
            .To(()=>{
                Debug.Log("Signout detected, reloading app");
                Container.Resolve<ToyboxAppLoader>().ReloadFirstScene();
            });
    }

    /// <summary>
    /// Calls each of the four inspector-assigned panels without checking for null.
    /// </summary>
    void BringInHomePanel()
    {
        splashPanelControl.TransitionOut();
        onboardingPanelControl.TransitionOut();
        authPanelControl.TransitionOut();

        homePanelControl.TransitionIn();
    }

    void Start()
    {
        // Invoke finds the method by its name string, so renaming TriggerSplashSequence would
        // silently stop this delayed call.
        Invoke("TriggerSplashSequence", 1);
    }

    void TriggerSplashSequence()
    {
        this.eventManager.TriggerEvent("splashSequenceBegin", null);
    }

}
