using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Linq;

using UnityEngine.UI;

using _Common;
using _Common.Networking;
using _Common._Analytics;
using _Common._Notifications;
using _Common.Ads;
using Toybox.GameOfferings;
using Zenject;
using _Common.AssetBundles;
using _Common._GameObject;

/// <summary>
/// Drives one game load: swaps the bootstrap and loader scenes in, applies the game's bundled
/// settings, then activates its entry scene.
/// </summary>
public class GameLoaderManager : MonoBehaviour
{
	[Inject]
	ToyboxSettings m_ToyboxSettings;
	[Inject]
	private ToyboxAppLoader _appLoader;
	[Inject]
	private OfferingMaintainer _offeringMaintainer;
	[Inject]
	InternetReachabilityVerifier networkStatus;

	[Inject]
	GameSessionDurationTracker gameSessionTracker;
	[Inject]
	AdsIntegrationManager ads;
    string[] showToyBoxNavigationSceneNames;

	/// <summary>
	/// An async observable to do a recurring load timeout check and game cancellation.
	/// Considering tasks overlapping with different lifespans, it is nullified on every
	/// new incoming game load request. In case of singular nature of game loads this should
	/// represent gamewise timecout in most cases.
	/// </summary>
	/// <value>The game load timeout counter.</value>
	IDisposable gameLoadTimeoutCounter;
	float gameLoadTimeoutAccumulator = 0;

	GameOfferingManifest _gameToLoadManifest = null;
	public GameOfferingManifest GameToLoadManifest{
		get { 
			return _gameToLoadManifest;
		}
		protected set {
			_gameToLoadManifest = value;
		}
	}

	/// <summary>
	/// Triggered when something requests a game load. This method fires a nested sceneload
	/// handling a request simultaneously. The origin scene and all objects not marked for
	/// keep will be cleaned up at the end of the process.
	/// </summary>
	/// <param name="offerManifest">Offer manifest to load.</param>
	public void LoadGameRequested(GameOfferingManifest offerManifest)
	{
		GameToLoadManifest = offerManifest;

		var wasActive = SceneManager.GetActiveScene();
        Debug.Log(wasActive.name);

		// The bootstrap scene is made active before the origin scene unloads, so an active scene
		// always exists while the origin scene goes away.
		SceneManager.LoadSceneAsync(m_ToyboxSettings.bootstrapSceneName, LoadSceneMode.Additive).AsObservable().Subscribe(_s => {

			SceneManager.SetActiveScene(
				SceneManager.GetSceneByName(
					m_ToyboxSettings.bootstrapSceneName
				)
			);

			var unload = SceneManager.UnloadSceneAsync(wasActive).AsObservable().Subscribe(
				a => {
					// Keep-marking and the bundle unload signal run only once the origin scene has
					// fully unloaded, and before the loader scene loads.
					if(a.isDone) {
						// name all DDoL objects to be kept. Search will be lazy due to DDoL test scene scenario.
						_ddolObjectManager.SetObjectsToKeep();
						// fire unload all bundles signal:
						_unloadAllBundles.Fire();
						// load gameloader scene additively:
						SceneManager.LoadSceneAsync(m_ToyboxSettings.loadSceneName, LoadSceneMode.Additive).AsObservable().Subscribe(
							loaderLoad => { 
								if(loaderLoad.isDone){
									SceneManager.SetActiveScene(
										SceneManager.GetSceneByName(
											m_ToyboxSettings.loadSceneName
										)
									);
								}
							}
						);

					}
				}
			);

		});
		
	}

	[Inject]
	GameContextFacade.Factory contextFactory;

	[Inject]
	ContextDontDestroyOnLoadObjectManager _ddolObjectManager;
	[Inject]
	UnloadAllAssetBundlesSignal _unloadAllBundles;

	Progress<float> _progress;
	void OnEnable ()
	{
		// Progress only feeds the watchdog and the bar; it never decides whether the load goes on.
		_progress = new Progress<float>(f => {

			// reset the accumulator to 0 if there has been an increase in progress,
			// or a complete reset in progress to 0% (unlikely)
			if( f > lastReportedProgress ||
			 	( 	System.Math.Abs(f) < float.Epsilon
					&& System.Math.Abs(lastReportedProgress) > float.Epsilon 
				)
			){
				gameLoadTimeoutAccumulator = 0;
			}

			float diffFromLast = Mathf.Abs(f - lastReportedProgress);
			// A jump of 0.1 or more, or a report of 1, never reaches the bar. Going from 0.30 to
			// 0.35 shows 35%, but 0.30 to 0.90 leaves the bar at 30%.
			if( diffFromLast < 0.1f && f < 1){
				// make sure this is not an erroneous progress report,
				// remember the last reported f that is sensible:
				maxReportedProgress = f;
			}

			lastReportedProgress = f;

		});
		SceneManager.sceneLoaded += SceneLoadedDelegate;
	}

    void OnDisable()
    {
        _progress = null;
        SceneManager.sceneLoaded -= SceneLoadedDelegate;
    }

	string _activeSceneName = string.Empty;
	void SceneLoadedDelegate(Scene scene, LoadSceneMode sceneMode){
		_activeSceneName = scene.name ?? string.Empty;
		// Only the loader scene starts the load coroutine, so other additive loads never start a
		// second one.
		if( _activeSceneName.Equals( m_ToyboxSettings.loadSceneName ) ) {
		    StartCoroutine(LoadGameOfferEntryScene(_progress));
		}
	}

	float lastReportedProgress = 0;
	float maxReportedProgress = 0;
	IEnumerator LoadGameOfferEntryScene(IProgress<float> progress)
	{
		// The bar starts from zero for each load, but lastReportedProgress keeps its old value.
		maxReportedProgress = 0;
       
		// Bring down Error UI if visible
		HideErrorUI();

        PigeonCoopToolkit.AllTheTags.Tags.ReleaseAllState();

		var disposables = new CompositeDisposable();
		// setup the game load timeout watch dog here as a local variable
		// we rather not hold an object around when we can dispose of it:
		gameLoadTimeoutCounter = Observable
			.EveryUpdate()
			.Subscribe(_ => {
				gameLoadTimeoutAccumulator += Time.deltaTime;
				// there has been no progress for more than the allowed timeout,
				// so just cancel the game loading operation
				if( gameLoadTimeoutAccumulator >= m_ToyboxSettings.proceedWithOfflineGameDataTimeout) {
					Debug.LogWarning( string.Format("Failed loading game {0}: some request timed out.", GameToLoadManifest.gameTitle) );
					// Closing the offline alert then shows the error UI, whose button reloads the
					// first scene.
					AlertUI.GetComponentInChildren<Button>()
						.OnClickAsObservable()
						.Take(1)
						.Subscribe(__ => ShowErrorUI());

				    ShowAlertUI("Oops! You’re offline. Connect to the internet to download and play this game.");
					// clear will dispose of its own, so no specific 'dispose' line is added.
					disposables.Clear();
			        Debug.Log("destroyed game load timeout watchdog.");
				}
			})
			.AddTo(disposables);

		// Present offline and allow user to proceed with the game:
	    //in case of the downloaded product
        if (!ReachabilityStatusMethods.IsReachableStatus(networkStatus.status.FromIRVStatus()))
	    {
		    _offeringMaintainer.CheckOfferingAvailableOffline(GameToLoadManifest)
				.Subscribe(_isAvailable =>
				{
	                if (_isAvailable)
					{
	                    return;
	                }//else if not available offline
	                ShowAlertUI("Oops! You’re offline. Connect to the internet to download and play this game.");
	            });
	    }

		// load all shared settings assets from bundle for this game
		var ctx = contextFactory.Create(GameToLoadManifest.bundleLoadingContext);

        // Physics, timescale and runtime settings all come from the one
        // "<contextId>_toybox_settings" bundle.
        var loadPhysics = ctx.assetLoader.LoadAllAssets<PhysicsSettings>(
			GameToLoadManifest.bundleLoadingContext.contextId + "_toybox_settings"
			, async:true
			, keepInMemory: false
			, progress: progress
		).ToYieldInstruction(throwOnError:false);
        yield return loadPhysics;
		// Each step reports 1 at its end. That is a jump from the step's last value, so the bar
		// shows the step's last small rise, not 100%.
		progress.Report(1f);

        // Failing to get physics settings stops the load. A null first asset still goes on to
        // applyPhysicsContext.
        if (loadPhysics.HasError){
			ShowErrorUI();
            Debug.LogError(
				string.Format("Failed to retrieve physics settings asset.\n{0}\nReturned:{1},{2}",
					loadPhysics.Error,
					loadPhysics.Result,
					(loadPhysics.Result == null)
						? null
						: loadPhysics.Result.FirstOrDefault()
				)
			);
			gameLoadTimeoutCounter.Dispose();
			yield break;
		}

        var loadedPhysics = loadPhysics.Result.FirstOrDefault();
		applyPhysicsContext(loadedPhysics);

		var loadTimescale = ctx.assetLoader.LoadAllAssets<TimescaleSettings>(
			GameToLoadManifest.bundleLoadingContext.contextId + "_toybox_settings"
			, async:true
			, keepInMemory: false
			, progress: progress
		).ToYieldInstruction(throwOnError:false);
		yield return loadTimescale;
		progress.Report(1f);

        // A failed timescale load is not fatal; the current timescale stays in force.
        if (loadTimescale.HasError){
            Debug.LogError(
				string.Format("Failed to retrieve timescale settings asset.\n{0}\nReturned:{1},{2}",
					loadTimescale.Error,
					loadTimescale.Result,
					(loadTimescale.Result == null)
						? null
                        : loadTimescale.Result.FirstOrDefault()
				)
			);
            Debug.LogWarning("Proceeding with current timescale settings, gameplay dynamics, animations and other time-based features might be off.");
			//The app can safely proceed with existing timescale
		}
		if (!loadTimescale.HasError) {
			var loadedTimescale = loadTimescale.Result.FirstOrDefault();
			applyTimescaleContext(loadedTimescale);
		}

		var loadRuntime = ctx.assetLoader.LoadAllAssets<GameRuntimeSettings>(
			GameToLoadManifest.bundleLoadingContext.contextId + "_toybox_settings"
            , async: true
			, keepInMemory: false
			, progress: progress
		).ToYieldInstruction(throwOnError: false);
		yield return loadRuntime;
		progress.Report(1f);

        // Runtime settings must exist, because the entry scene name and screen orientation come
        // from them.
        if (loadRuntime.HasError
            ||
			loadRuntime.Result == null
			|| 
            loadRuntime.Result.FirstOrDefault() == null
		)
		{
			ShowErrorUI();
            Debug.LogError(
				string.Format("Failed to retrieve game runtime settings asset.\n{0}\n\nReturned:{1},{2}",
					loadRuntime.Error,
					loadRuntime.Result,
					(loadRuntime.Result == null)
						? null
						: loadRuntime.Result.FirstOrDefault()
				)
			);
			gameLoadTimeoutCounter.Dispose();
			yield break;
		}

		var loadedRuntime = loadRuntime.Result.FirstOrDefault();

        Screen.orientation = loadedRuntime.defaultScreenOrientation;

		string entryScene = loadedRuntime.entrySceneName;

		var resourcesBundleName =
				GameToLoadManifest.bundleLoadingContext.contextId + "_resources";
        // The resources bundle is optional; errors only log a warning.
        var loadResourcesBundle = ctx.assetLoader.LoadAssetBundle(resourcesBundleName, progress)
            .ToYieldInstruction(throwOnError: false);
        yield return loadResourcesBundle;
		progress.Report(1f);

		if (loadResourcesBundle.HasError || loadResourcesBundle.Result == null) {
			Debug.LogWarning (
				string.Format ("Error loading 'resources' bundle, or no resources bundle exists.\n{0}\n\nReturned:{1}",
					loadResourcesBundle.Error,
					loadResourcesBundle.Result
				)
			);
		}

		var sceneBundleName =
			GameToLoadManifest.bundleLoadingContext.contextId + "_scenes";
		
		bool loaded = false;
		bool failed = false;

		// The bootstrap scene is made active again before the Single-mode level load.
		SceneManager.SetActiveScene(
			SceneManager.GetSceneByName(
				m_ToyboxSettings.bootstrapSceneName
			)
		);
        // load the actual level
        AsyncOperation sceneLoader = null;
        ctx.assetLoader
			.LoadLevel(
				bundleName:sceneBundleName,
            levelName: entryScene,
            mode:LoadSceneMode.Single,
				async:true,
				keepInMemory:false,
				progress:progress
			)
			.Take(1)
			.Subscribe(a => {
				// The first emission holds the async operation; the scene activates only when
				// allowSceneActivation is set below.
				sceneLoader = a;
				loaded = true;
				progress.Report(1f);
				Debug.Log(
					String.Format(
						"GameLoaderManager: Scene {0} async load has reported progress {1}, flagging to proceed with scene activation"
                        , entryScene
						, a.progress
                        )
                    );
                },
                error => {           
            failed = true;
            ShowErrorUI();
            Debug.LogError(
					string.Format("Failed to load game scene from bundle.\n{0}", error)
				);
			}
			);

		// The ad starts while the scene bundle is still loading.
		ads.ShowNonRewardedVideo(null);
		// If the level load errors, the loop ends and the load stops after the watchdog.
		while( !loaded && !failed) {
			yield return null;
		}

		// The watchdog stops only after the scene load reports, so a slow scene load can still
		// raise the offline alert.
		if(gameLoadTimeoutCounter != null) {
			gameLoadTimeoutCounter.Dispose();
		}
		if (failed) { yield break; }

        Debug.Log(String.Format("Activating Scene {0}", entryScene));
		sceneLoader.allowSceneActivation = true;
		progress.Report(1f);
		// The entry scene can be made active only once its load has finished.
		yield return sceneLoader;

		SceneManager.SetActiveScene(
			SceneManager.GetSceneByName(
				entryScene
			)
		);

        Debug.Log(String.Format("Scene {0} should be active now.", entryScene));
		// Log session start time:
		gameSessionTracker.LogGameSessionStart(GameToLoadManifest.bundleLoadingContext.contextId);

		/// - unload the loader scene now:
        Debug.Log(String.Format("Unloading Scene {0}", m_ToyboxSettings.loadSceneName));
        SceneManager.UnloadScene(m_ToyboxSettings.loadSceneName);
	}

	GameObject errorUIRoot;

	IDisposable errorButtonClick;
	/// <summary>
	/// Found by name once and then cached. If no "ErrorUI" object exists, the later calls fail.
	/// </summary>
	GameObject ErrorUI{
		get{
			if (errorUIRoot == null) {
				errorUIRoot = GameObject.Find ("ErrorUI");
			}
			return errorUIRoot;
		}
	}

	/// <summary>
	/// Each call replaces the click subscription of the call before it.
	/// </summary>
	void ShowErrorUI(){
		if (errorButtonClick != null) {
			errorButtonClick.Dispose ();
		}
		// setup the error UI button click catcher:
		errorButtonClick = ErrorUI.GetComponentInChildren<Button>()
			.OnClickAsObservable()
			.Subscribe(_ => _appLoader.ReloadFirstScene());
		// bring in the error UI:
		ErrorUI.GetComponent<UIPanelControl>().TransitionIn();
	}

	void HideErrorUI(){
		if (errorButtonClick != null) {
			errorButtonClick.Dispose ();
		}
		ErrorUI.GetComponent<UIPanelControl> ().TransitionOut();
	}

	GameObject alertUIRoot;
	GameObject AlertUI{
		get{
			if (alertUIRoot == null) {
				alertUIRoot = GameObject.Find ("AlertUI");
			}
			return alertUIRoot;
		}
	}

	void ShowAlertUI(string text){
		AlertUI.transform.Find("Dialog/Text").GetComponent<Text>().text = text;
		// bring in the alert UI:
		AlertUI.GetComponent<UIPanelControl>().TransitionIn();
	}

	void HideAlertUI(){
		AlertUI.GetComponent<UIPanelControl>().TransitionOut();
	}

	Image _loadingFillImg;
	/// <summary>
	/// Only returns the bar while the loader scene was the last loaded, so nothing writes to a bar
	/// from another scene.
	/// </summary>
	Image LoadFillImg {
		get {
			if (_activeSceneName.Equals (m_ToyboxSettings.loadSceneName)) {
                if (_loadingFillImg == null) {
					var img = GameObject.Find ("progressBar");
					if (img != null) {
						_loadingFillImg = img.GetComponent<Image> ();
					}
				}
				return _loadingFillImg;
			}
			return null;
		}
	}

	Text _loadingFillTxt;
	Text LoadFillTxt {
		get {
			if (_activeSceneName.Equals (m_ToyboxSettings.loadSceneName)) {
                if (_loadingFillTxt == null) {
					var txt = GameObject.Find ("progressText");
					if (txt != null) {
						_loadingFillTxt = txt.GetComponent<Text> ();
					}
				}
				return _loadingFillTxt;
			}
			return null;
		}
	}

    void Update() {
		if (LoadFillImg != null) {
			LoadFillImg.fillAmount = Mathf.Clamp (maxReportedProgress, 0, 1);
		}

		if (LoadFillTxt != null) {
			// The "\%" shows a literal percent sign without scaling. For example, 0.42 shows as
			// "42%".
			LoadFillTxt.text = ((100 * Mathf.Clamp (maxReportedProgress, 0, 1)).ToString ("0\\%"));
		}
	}

    void applyPhysicsContext(PhysicsSettings settings) {
        Debug.Log("Loading Physics settings for game unit " );
        PhysicsSettingsLoader.LoadPhysicsContext(settings);
    }

    void applyTimescaleContext(TimescaleSettings settings) {
        Debug.Log("Loading Timescale settings for game unit ");
        PhysicsSettingsLoader.LoadTimescale(settings);
    }
}
