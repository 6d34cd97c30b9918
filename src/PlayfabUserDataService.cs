/*
 * Exposes PlayFab client user-data reads and writes as UniRx observables. Each public method wraps
 * a coroutine that sends one request with success and error callbacks, then yields a frame at a
 * time until a callback has run or the subscription is cancelled. The callback pushes the result
 * or the error to the observer. Reads with no player id delegate to the id-taking coroutine with
 * null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UniRx;
using UnityEngine;
using PlayFab;

/// <summary>
/// Gets and sets user data from playfab
/// </summary>
public class PlayfabUserDataService : UserDataService
{
	public PlayfabUserDataService()
	{
	}

	public override IObservable<Dictionary<string, string>> GetUserData(IEnumerable<string> keys)
	{
		return Observable.FromCoroutine<Dictionary<string, string>>((observer, cancellationToken) => GetUserDataAsyncProc(keys, observer, cancellationToken));
	}

	public override IObservable<Dictionary<string, string>> GetUserData(string playfabId, IEnumerable<string> keys)
	{
		return Observable.FromCoroutine<Dictionary<string, string>>((observer, cancellationToken) => GetUserDataAsyncProc(playfabId, keys, observer, cancellationToken));
	}

	public override IObservable<Unit> SetUserData(Dictionary<string, string> data, UserDataPermission permission = UserDataPermission.Private)
	{
		return Observable.FromCoroutine<Unit>((observer, cancellationToken) => SetUserDataAsyncProc(data, permission, observer, cancellationToken));
	}

	IEnumerator GetUserDataAsyncProc(IEnumerable<string> keys, IObserver<Dictionary<string, string>> observer, CancellationToken cancellationToken)
	{
		return GetUserDataAsyncProc(null, keys, observer, cancellationToken);
	}

	/// <summary>
	/// With a null playfabId the request leaves PlayFabId unset, so PlayFab reads the logged-in
	/// player's data; otherwise it reads the named player's data.
	/// </summary>
	IEnumerator GetUserDataAsyncProc(string playfabId, IEnumerable<string> keys, IObserver<Dictionary<string, string>> observer, CancellationToken cancellationToken)
	{
		var done = false;

		var req = playfabId != null ? new GetUserDataRequest
		{
			PlayFabId = playfabId,
			Keys = keys.AsSafeEnumerable().ToList()
		} : 
		new GetUserDataRequest
		{
			Keys = keys.AsSafeEnumerable().ToList()
		};
		PlayFabClientAPI.GetUserData(req, res =>
		{
			// Flattens each returned record to its string value, so a record for "level" holding
			// "3" becomes the entry "level" to "3"; the record's other fields are dropped.
			observer.OnNext(res.Data.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Value));
			observer.OnCompleted();
			done = true;
		}, error =>
		{
			observer.OnError(new Exception(error.GenerateErrorReport()));
			observer.OnCompleted();
			done = true;
		});

		// Keeps the coroutine alive across frames until a callback sets done; cancellation only
		// ends this wait.
		while (!done && !cancellationToken.IsCancellationRequested)
		{
			yield return null;
		}
	}

	IEnumerator SetUserDataAsyncProc(Dictionary<string, string> data, UserDataPermission permission, IObserver<Unit> observer, CancellationToken cancellationToken)
	{
		var done = false;

		var req = new UpdateUserDataRequest
		{
			Data = data,
			Permission = permission
		};
		PlayFabClientAPI.UpdateUserData(req, res =>
		{
			observer.OnNext(Unit.Default);
			observer.OnCompleted();
			done = true;
		}, error =>
		{
			observer.OnError(new Exception(error.GenerateErrorReport()));
			observer.OnCompleted();
			done = true;
		});

		while (!done && !cancellationToken.IsCancellationRequested)
		{
			yield return null;
		}
	}
}
