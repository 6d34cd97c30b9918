using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UniRx;

/// <summary>
/// Reads and writes the signed-in user's data as string keys and values.
/// </summary>
public abstract class UserDataService
{
	public abstract IObservable<Dictionary<string, string>> GetUserData(IEnumerable<string> keys);
	public abstract IObservable<Dictionary<string, string>> GetUserData(string playfabId, IEnumerable<string> keys);
	public abstract IObservable<Unit> SetUserData(Dictionary<string, string> data, UserDataPermission permission = UserDataPermission.Private);
}
