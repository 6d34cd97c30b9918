/*
 * Declares the UI authentication and navigation signals in the container so that they can be
 * injected, fired and bound to handlers.
 */
using UnityEngine;
using Zenject;


namespace _Common.UI
{
	public class UISignalsInstaller : Installer<UISignalsInstaller>
    {
		public override void InstallBindings()
		{
			// The first seven declarations cover the authentication request signals, including the
			// three Facebook ones.
			Container.DeclareSignal<_Common.UI.Signals.Authentication.UIRequestLoginSignal>();
			Container.DeclareSignal<_Common.UI.Signals.Authentication.UIRequestLogoutSignal>();
			Container.DeclareSignal<_Common.UI.Signals.Authentication.UIRequestSignupSignal>();
			Container.DeclareSignal<_Common.UI.Signals.Authentication.UIRequestAccountRecoverySignal>();

			Container.DeclareSignal<_Common.UI.Signals.Authentication.UIRequestFacebookLoginSignal>();
			Container.DeclareSignal<_Common.UI.Signals.Authentication.UIRequestFacebookLinkSignal>();
			Container.DeclareSignal<_Common.UI.Signals.Authentication.UIRequestFacebookLogoutSignal>();

			// The last three declarations cover the navigation signals and the main UI ready
			// signal.
			Container.DeclareSignal<_Common.UI.Signals.Navigation.UINavigationBackSignal>();
			Container.DeclareSignal<_Common.UI.Signals.Navigation.UINavigationAppHomeSignal>();
			Container.DeclareSignal<_Common.UI.Signals.Navigation.MainAppUIReady>();
		}
    }
}
