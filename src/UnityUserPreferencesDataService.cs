/*
 * UserDataService backed by Unity PlayerPrefs. Each public method wraps a coroutine with
 * Observable.FromCoroutine. The coroutine does all its PlayerPrefs work in its first step, then
 * emits a value and completes before yield break ends it.
 */
using UnityEngine;
using PlayFab.ClientModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class UnityUserPreferencesDataService : UserDataService
{
	public override IObservable<Dictionary<string, string>> GetUserData(IEnumerable<string> keys) { 
		return Observable.FromCoroutine<Dictionary<string, string>>(
			(observer, cancellationToken) => GetUserDataAsyncProc(null, keys, observer, cancellationToken)
		);
	}

	public override IObservable<Dictionary<string, string>> GetUserData(string playfabId, IEnumerable<string> keys) { 
		return Observable.FromCoroutine<Dictionary<string, string>>(
			(observer, cancellationToken) => GetUserDataAsyncProc(playfabId, keys, observer, cancellationToken)
		);
	}

	public override IObservable<UniRx.Unit> SetUserData(Dictionary<string, string> data, UserDataPermission permission = UserDataPermission.Private) { 
		return Observable.FromCoroutine<UniRx.Unit>(
			(observer, cancellationToken) => SetUserDataAsyncProc(data, permission, observer, cancellationToken)
		);
	}

	#region Async Procs

	IEnumerator GetUserDataAsyncProc(string playfabId, IEnumerable<string> keys, IObserver<Dictionary<string, string>> observer, CancellationToken cancellationToken) 
	{
		// Null keys only log a warning, and the observer gets neither a value nor completion.
		if (keys == null)
		{
			Debug.LogWarning("GetUserData called with null keys, but this DataService does not support fetching all data keys!");
		}
		else
		{
			// Each key maps to its PlayerPrefs string; duplicate keys make ToDictionary throw.
			observer.OnNext(keys.ToDictionary(key => key, PlayerPrefs.GetString ));
			observer.OnCompleted();
		}
		yield break;
	}

	IEnumerator SetUserDataAsyncProc(Dictionary<string, string> data, UserDataPermission permission, IObserver<UniRx.Unit> observer, CancellationToken cancellationToken)
	{
		// ToList forces the lazy Select to run, so each SetString happens here; without it nothing
		// would be written.
		data.Select(d => 
			{ 
				PlayerPrefs.SetString(d.Key, d.Value); 
				return UniRx.Unit.Default;
			}
		).ToList();

		// The single Unit is emitted only after every pair has been stored.
		observer.OnNext(UniRx.Unit.Default);
		observer.OnCompleted();
		yield break;
	}

	#endregion
}
