/*
 * Runs a game mode as a sequence of stages. Begin resets the count, points Score at this mode's
 * high-score key, hooks the wave-end and player-death events, activates the first stage from the
 * configuration and fires the begin event. When all waves end, a per-frame countdown waits the
 * stage's configured seconds and then calls Progress, which activates the next stage and fires the
 * switch event. GameOver unhooks both handlers, and Update shows the progress count in the stage
 * title.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using UniRx.Triggers;
using PigeonCoopToolkit.AllTheTags;

namespace FallingDanger {
	[ScriptOrder(-78)]
	public class GameModeProgression : MonoBehaviour {
		public string modeName = "newGameMode";

		public GameModeConfiguration gameModeSettings;

		private JudejimasMobile moveScript;
		private StageSelector _stageSelector;
		private int progressCount;

		private UnityEvent _onStageSwitchTrigger = new UnityEvent ();
		/// <summary>
		/// The static getters read GameModeSelector._instance.currentProgression, so they return
		/// the current progression's event, which need not be this instance's. Subscribers
		/// therefore bind to whichever progression is current at the moment they subscribe.
		/// </summary>
		public static UnityEvent onStageSwitchTrigger {
			get {
				return GameModeSelector._instance.currentProgression._onStageSwitchTrigger;
			}
		}
		private UnityEvent _onStageBeginTrigger = new UnityEvent ();
		public static UnityEvent onStageBeginTrigger {
			get {
				return GameModeSelector._instance.currentProgression._onStageBeginTrigger;
			}
		}

		/// <summary>
		/// With modeName "newGameMode" the key becomes "newGameMode:HighScore".
		/// </summary>
		private string highScorePrefsKeyFormat = "{0}:HighScore";

		private GameObject stageClearCountDown {
			get {
				return FD_References.Instance.StageClearCountDown;
			}
		}

		private StageSelector stageSelector {
			get {
				// The search runs once and its result is cached; it repeats only while the cache
				// is still null.
				if (_stageSelector == null) {
					_stageSelector = FindObjectOfType<StageSelector> ();
				}
				return _stageSelector;
			}
		}

		/// <summary>
		/// Starts the first stage of the mode, also for a later game in the same mode. The high-score
		/// key is set before the first stage is activated.
		/// </summary>
		public void Begin() {
			// assuming this method is called after OnEnable has happened on other chaps...
			progressCount = 0;
			gameModeSettings.firstItem = true;
			Score.highscorePrefsKey = HighScorePrefsKey;
			int[] nextStageSkew = gameModeSettings.GetNextStageInSequence();
			Debug.Log(string.Format("Game Mode Begin at {0}/{1}", nextStageSkew[0], nextStageSkew[1]));
			Debug.Log(name + ": adding game event handlers");
			// Every Begin adds both listeners again and GameOver is the matching removal, so a
			// game must end in GameOver before Begin runs again or each handler fires twice.
			FallingStones.Instance.allWavesEnded.AddListener (allWavesEndedHandler);
			moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile> ();
			moveScript.playerDied.AddListener (GameOver);

			stageSelector.ActivateStage (nextStageSkew[0], nextStageSkew[1]);
			onStageBeginTrigger.Invoke ();
		}
		public void Progress() {
			progressCount++;
			int[] nextStageSkew = gameModeSettings.GetNextStageInSequence();
			Debug.Log(string.Format("Game Mode Progress to {0}/{1}", nextStageSkew[0], nextStageSkew[1]));
			stageSelector.ActivateStage (nextStageSkew[0], nextStageSkew[1]);
			onStageSwitchTrigger.Invoke ();
		}
		public void GameOver() {
			Debug.Log(name + ": removing game event handlers");
			FallingStones.Instance.allWavesEnded.RemoveListener (allWavesEndedHandler);
			moveScript.playerDied.RemoveListener (GameOver);
		}

		private void allWavesEndedHandler() {
			Debug.Log("ended all waves for stage, starting stage switch countdown");
			float originalStageDuration = StageSelector.CurrentSpawnSettings.waitSecondsAfterStageComplete;
			float countdownTimer = originalStageDuration;
			Text stageClearCountDownTextView = stageClearCountDown.GetComponent<Text> ();
			// Only a value of 3 seconds or less is shown: a wait of 5 starts blank, while a wait
			// of 2.5 starts as "2.5" and then shows "2" under the per-frame "0" format.
			stageClearCountDownTextView.text = (countdownTimer <= 3.0f ? string.Empty + countdownTimer : string.Empty);
			stageClearCountDown.SetActive (true);
			ReactiveProperty<bool> Switched = new ReactiveProperty<bool>(false);
			Debug.Log ("countdown begin...");
			// Each frame subtracts the frame time, clamped at zero; TakeUntil ends the
			// subscription once Switched turns true, which logs the completion message.
			this.UpdateAsObservable ().SampleFrame (1).TakeUntil (Switched.Where (a => a == true)).Subscribe (_ => {
				countdownTimer -= Time.deltaTime;
				countdownTimer = Mathf.Max (countdownTimer, 0.0f);
				if (stageClearCountDownTextView != null) {
					stageClearCountDownTextView.text = string.Format ("{0}", countdownTimer <= 3.0f ? countdownTimer.ToString ("0") : string.Empty);
				}
				// At zero the guard lets Progress run once for this countdown, and setting
				// Switched then ends the stream.
				if (countdownTimer <= 0.0f) {
					if (!Switched.Value) {  // dont call progress twice in the same frame...
						stageClearCountDown.SetActive (false);
						Debug.Log ("Countdown triggering stage switch...");
						Progress ();
					}
					Switched.Value = true;
				}
			}, () => { Debug.Log("...Countdown done!"); });
		}

		void Update() {
			if (FD_References.Instance != null) {
				FD_References.Instance.stageTitle.text = string.Empty + this.progressCount;
			}
		}

		void OnEnable() {
		}

		void OnDisable() {
		}

		public string HighScorePrefsKey {
			get {
				return string.Format (this.highScorePrefsKeyFormat, this.modeName);
			}
		}
	}
}
