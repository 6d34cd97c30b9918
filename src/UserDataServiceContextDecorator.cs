/*
 * Namespaces user-data keys by an injected context id before handing them to an injected inner
 * UserDataService, and strips that prefix from returned keys, so several contexts can share one
 * player's data store without key clashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UniRx;
using Zenject;

/// <summary>
/// Adds contexts to data keys for user data
/// </summary>
public class UserDataServiceContextDecorator : UserDataService
{
	[Inject]
	private string contextId;

	[Inject]
	private UserDataService decoratedService;

	public UserDataServiceContextDecorator()
	{
	}

	public override IObservable<Dictionary<string, string>> GetUserData(IEnumerable<string> keys)
	{
		return GetUserData(null, keys);
	}

	public override IObservable<Dictionary<string, string>> GetUserData(string playfabId, IEnumerable<string> keys)
	{
		// With contextId "ctx", key "level" is requested as "ctx:level".
		var decoratedKeys = keys.Select(key => string.Format("{0}:{1}", contextId, key));
		return decoratedService.GetUserData(playfabId, decoratedKeys).Select(data =>
		{
			// Keeps only keys starting with the context id and removes the "ctx:" text, so
			// "ctx:level" comes back as "level".
			var output = data.Where(arg1 => arg1.Key.StartsWith(contextId, StringComparison.InvariantCulture))
				.ToDictionary(x => x.Key.Replace(string.Format("{0}:", contextId), string.Empty), x => x.Value);
			return output;
		});
	}

	public override IObservable<Unit> SetUserData(Dictionary<string, string> data, UserDataPermission permission = UserDataPermission.Private)
	{
		var decodedData = data.ToDictionary(x => string.Format("{0}:{1}", contextId, x.Key), x => x.Value);
		return decoratedService.SetUserData(decodedData, permission);
	}
}
