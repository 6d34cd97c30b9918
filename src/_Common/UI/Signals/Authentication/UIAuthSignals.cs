/*
 * Signal types the UI fires to request authentication actions. Each signal carries a callback
 * typed by its PlayFab result, or a plain Action, followed by an Action<string> callback. The
 * login, signup and account-recovery signals also pass the credentials wrapped in
 * IValue<UserAuthData>.
 */
using UnityEngine;
using Zenject;
using System;
using PlayFab.ClientModels;
using PlayFab.SharedModels;
using _Common.Signals;

namespace _Common.UI.Signals.Authentication
{
	/// <summary>
	/// Plain value holding a username, email and password; the constructor's name parameter fills
	/// username.
	/// </summary>
	public struct UserAuthData
	{
		public string username, email, password;

		public UserAuthData(string name, string email, string password) {
			username = name;
			this.email = email;
			this.password = password;
		}
	}

	public class UIRequestLoginSignal : Signal<IValue<UserAuthData>, Action<LoginResult>, Action<string>, UIRequestLoginSignal> { }
	public class UIRequestSignupSignal :  Signal<IValue<UserAuthData>, Action<PlayFabResultCommon>, Action<string>, UIRequestSignupSignal> { }
	public class UIRequestAccountRecoverySignal : Signal<IValue<UserAuthData>, Action<SendAccountRecoveryEmailResult>, Action<string>, UIRequestAccountRecoverySignal> { }
	/// <summary>
	/// Logout and the three Facebook signals carry no credentials.
	/// </summary>
	public class UIRequestLogoutSignal : Signal<Action, Action<string>, UIRequestLogoutSignal> { }

	public class UIRequestFacebookLinkSignal : Signal<Action, Action<string>, UIRequestFacebookLinkSignal> { }
	public class UIRequestFacebookLoginSignal : Signal<Action<PlayFabResultCommon>, Action<string>, UIRequestFacebookLoginSignal> { }
	public class UIRequestFacebookLogoutSignal : Signal<Action, Action<string>, UIRequestFacebookLogoutSignal> { }

}
