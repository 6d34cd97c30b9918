/*
 * Declares eight signal types on the Zenject container so that other bindings can fire and
 * subscribe to them: six for changes in authentication status, and two for linking or unlinking a
 * Facebook account.
 */
using Zenject;

namespace _Common.Auth
{
    public class AuthStatusSignalsInstaller : Installer<AuthStatusSignalsInstaller>
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<AuthStatusChangedSignal>();
            Container.DeclareSignal<AuthStatusSignedUpSignal>();
            Container.DeclareSignal<AuthStatusAnonymousSignOnSignal>();
            Container.DeclareSignal<AuthStatusIdentifiedSignOnSignal>();
            Container.DeclareSignal<AuthStatusAccountRecoveryInitiatedSignal>();
            Container.DeclareSignal<AuthStatusSignedOutSignal>();

            Container.DeclareSignal<FacebookAccountLinkedSignal>();
            Container.DeclareSignal<FacebookAccountUnlinkedSignal>();
        }
    }
}
