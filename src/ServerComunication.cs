using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using JumpingSky;

/// <summary>
/// The client of the games' score and news server. Its coroutines ask the server and raise the
/// matching event with the answer; a failed request raises nothing (a refused name raises
/// onSetUserNameFailed). The server's address is the setting GAMES_SCORE_SERVER.
/// </summary>
public static class ServerComunication
{
	public delegate void OnNewVersion();
	public delegate void OnAdRecieved(Texture2D texture);

	public static event OnNewVersion onNewVersion;
	public static event OnAdRecieved onAdRecieved;
	public static event Action onGetTop10;
	public static event Action onGetCurrentRank;
	public static event Action onSetUserName;
	public static event Action onSetUserNameFailed;
	/// <summary>Raised when a score became the player's new best.</summary>
	public static event Action onSetHighscore;

	public static List<UserScore> userList;
	public static int userRanking;
	public static Texture2D adTexture;
	public static string adStoreLink;

	static string Url(string path, string query)
	{
		var server = Environment.GetEnvironmentVariable("GAMES_SCORE_SERVER") ?? string.Empty;
		return server.TrimEnd('/') + "/" + path + (query == null ? string.Empty : "?" + query);
	}

	static string Arg(string name, string value)
	{
		return name + "=" + Uri.EscapeDataString(value ?? string.Empty);
	}

	static bool Failed(UnityWebRequest request)
	{
		if (string.IsNullOrEmpty(request.error))
		{
			return false;
		}
		Debug.LogWarning("Score server: " + request.url + ": " + request.error);
		return true;
	}

	public static IEnumerator getGameVersion()
	{
		var request = UnityWebRequest.Get(Url("version", null));
		yield return request.SendWebRequest();
		if (Failed(request))
		{
			yield break;
		}
		string latest = JSON.Parse(request.downloadHandler.text)["version"];
		if (new Version(latest) > new Version(Application.version) && onNewVersion != null)
		{
			onNewVersion();
		}
	}

	public static IEnumerator getAds()
	{
		var request = UnityWebRequest.Get(Url("ad", null));
		yield return request.SendWebRequest();
		if (Failed(request) || request.responseCode == 204)
		{
			yield break;
		}
		var ad = JSON.Parse(request.downloadHandler.text);
		var image = UnityWebRequest.GetTexture(ad["image"]);
		yield return image.SendWebRequest();
		if (Failed(image))
		{
			yield break;
		}
		adStoreLink = ad["storeLink"];
		var texture = DownloadHandlerTexture.GetContent(image);
		if (onAdRecieved != null)
		{
			onAdRecieved(texture);
		}
	}

	public static IEnumerator getTop10()
	{
		var request = UnityWebRequest.Get(Url("top10", null));
		yield return request.SendWebRequest();
		if (Failed(request))
		{
			yield break;
		}
		var list = new List<UserScore>();
		var entries = JSON.Parse(request.downloadHandler.text);
		for (int i = 0; i < entries.Count; i++)
		{
			list.Add(new UserScore(entries[i]["name"], entries[i]["score"]));
		}
		userList = list;
		if (onGetTop10 != null)
		{
			onGetTop10();
		}
	}

	/// <summary>
	/// The rank of the player's chosen name ("playername").
	/// </summary>
	public static IEnumerator getCurrentRank()
	{
		return GetRank(PlayerPrefs.GetString("playername", string.Empty));
	}

	/// <summary>
	/// The rank of the player's temporary name ("tmpplayername"), before a name is chosen.
	/// </summary>
	public static IEnumerator getTempCurrentRank()
	{
		return GetRank(PlayerPrefs.GetString("tmpplayername", string.Empty));
	}

	static IEnumerator GetRank(string name)
	{
		var request = UnityWebRequest.Get(Url("rank", Arg("name", name)));
		yield return request.SendWebRequest();
		if (Failed(request))
		{
			yield break;
		}
		userRanking = JSON.Parse(request.downloadHandler.text)["rank"].AsInt;
		if (onGetCurrentRank != null)
		{
			onGetCurrentRank();
		}
	}

	/// <summary>
	/// Claims a name for the player, carrying over the temporary name's score; a taken name is refused.
	/// </summary>
	public static IEnumerator setUserName(string name)
	{
		var request = UnityWebRequest.Post(Url("name", Arg("name", name) + "&" + Arg("previous", PlayerPrefs.GetString("tmpplayername", string.Empty))), string.Empty);
		yield return request.SendWebRequest();
		if (Failed(request))
		{
			if (onSetUserNameFailed != null)
			{
				onSetUserNameFailed();
			}
			yield break;
		}
		if (onSetUserName != null)
		{
			onSetUserName();
		}
	}

	public static IEnumerator setTempUserName(string name)
	{
		var request = UnityWebRequest.Post(Url("name", Arg("name", name)), string.Empty);
		yield return request.SendWebRequest();
		Failed(request);
	}

	public static IEnumerator setHighScore(string name, string score)
	{
		var request = UnityWebRequest.Post(Url("score", Arg("name", name) + "&" + Arg("score", score)), string.Empty);
		yield return request.SendWebRequest();
		if (Failed(request))
		{
			yield break;
		}
		if (JSON.Parse(request.downloadHandler.text)["newBest"].AsBool && onSetHighscore != null)
		{
			onSetHighscore();
		}
	}
}
