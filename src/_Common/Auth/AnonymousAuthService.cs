/*
 * Abstract contract for anonymous authentication, with observables for PlayFab login, linking the
 * anonymous id to an account and logout, plus an authenticated flag.
 */
using UnityEngine;
using PlayFab.ClientModels;
using System;
using UniRx;

namespace _Common.Auth
{
	public abstract class AnonymousAuthService
	{
		public abstract IObservable<LoginResult> Authenticate();
		public abstract IObservable<LinkCustomIDResult> LinkAnonymousIdToAccount();
		public abstract IObservable<Unit> Logout();

		public abstract bool IsAuthenticated { get; }
	}
}
