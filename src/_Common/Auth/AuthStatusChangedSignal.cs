/*
 * Declares Zenject signal types for authentication events. The status-changed signal carries two
 * IValue<AuthenticationStatus> arguments. The other seven carry no payload and only announce that
 * their event happened.
 */
using Zenject;

namespace _Common.Auth
{
    public class AuthStatusChangedSignal : Signal<_Common.Signals.IValue<AuthenticationStatus>, _Common.Signals.IValue<AuthenticationStatus>, AuthStatusChangedSignal> { }
	public class AuthStatusAnonymousSignOnSignal : Signal<AuthStatusAnonymousSignOnSignal> { }
	public class AuthStatusIdentifiedSignOnSignal : Signal<AuthStatusIdentifiedSignOnSignal> { }
	public class AuthStatusSignedUpSignal : Signal<AuthStatusSignedUpSignal> { }
	public class AuthStatusAccountRecoveryInitiatedSignal : Signal<AuthStatusAccountRecoveryInitiatedSignal> { }
	public class AuthStatusSignedOutSignal : Signal<AuthStatusSignedOutSignal> { }
    public class FacebookAccountLinkedSignal : Signal<FacebookAccountLinkedSignal> { }
    public class FacebookAccountUnlinkedSignal : Signal<FacebookAccountUnlinkedSignal> { }
}
