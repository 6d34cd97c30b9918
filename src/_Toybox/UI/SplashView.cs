namespace _Toybox.UI
{
    using _Common;
    using _Common.Auth;
    using System;
    using UniRx;
    using UnityEngine;
    using Zenject;

    /// <summary>
    /// When the splash sequence begins, hands on to the home panel if a user is signed on (through
    /// the sign-on signals, the anonymous one when the account can't be reached), or else to the
    /// auth panel.
    /// </summary>
    public class SplashView : MonoBehaviour
    {
        public UIPanelControl splashPanel;
        public UIPanelControl authPanel;

        [Inject]
        private EventManager eventManager;
        [Inject]
        private UserIdentityService userIdentityService;
        [Inject]
        private AuthStatusIdentifiedSignOnSignal identifiedSignOnSignal;
        [Inject]
        private AuthStatusAnonymousSignOnSignal anonymousSignOnSignal;

        private void OnEnable()
        {
            eventManager.StartListening("splashSequenceBegin", HandOn);
        }

        private void OnDisable()
        {
            eventManager.StopListening("splashSequenceBegin", HandOn);
        }

        private void HandOn()
        {
            if (!userIdentityService.IsLoggedOn)
            {
                ShowAuthPanel();
                return;
            }

            userIdentityService.HasIdentifiedSignOn.Subscribe(
                identified =>
                {
                    if (identified)
                    {
                        identifiedSignOnSignal.Fire();
                    }
                    else
                    {
                        anonymousSignOnSignal.Fire();
                    }
                },
                err => anonymousSignOnSignal.Fire());
        }

        private void ShowAuthPanel()
        {
            splashPanel.TransitionOut();
            authPanel.TransitionIn();
        }
    }
}
