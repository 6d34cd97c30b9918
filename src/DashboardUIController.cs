using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Toybox.GameOfferings;
using Zenject;


/// <summary>
/// The home panel's game list: one entry for each game offering, which loads that game.
/// </summary>
public class DashboardUIController : MonoBehaviour
{
	public Button gameEntryPrefab;

	[Inject]
	GameLoaderManager gameLoader;

	void Start()
	{
		foreach (var offering in Resources.LoadAll<GameOfferingManifest>("GameOfferings"))
		{
			var entry = Instantiate(gameEntryPrefab, transform);
			entry.name = offering.name;
			entry.GetComponentInChildren<Text>().text = offering.gameTitle;
			var toLoad = offering;
			entry.onClick.AddListener(() => gameLoader.LoadGameRequested(toLoad));
		}
	}
}
