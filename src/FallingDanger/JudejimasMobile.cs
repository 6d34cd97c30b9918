/*
 * Moves the player one unit per swipe or directional button and eases it there. Each accepted
 * input picks a target endPos one step along x or z unless that side's collision flag is set,
 * clamps it to the limits, and ProcessFirstInput then interpolates toward it every frame. MayMove
 * allows a new step only when movement is not bypassed and the object sits on endPos. The first
 * input starts the falling-object spawner and enables the hazards; the collision flags come from
 * tagged trigger colliders and are cleared by the stage begin and switch events. Kill blocks
 * movement and raises playerDied, which the mode progression and the wave spawners listen to.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AllTheTags = PigeonCoopToolkit.AllTheTags;

namespace FallingDanger {
	[ScriptOrder(-78)]
	public class JudejimasMobile : MonoBehaviour {
		private float fingerStartTime  = 0;
		private Vector2 fingerStartPos = Vector2.zero;
		
		private bool isSwipe = false;
		/// <summary>
		/// A touch counts as a swipe only if it ends more than 50 pixels from where it began and
		/// within 0.5 seconds.
		/// </summary>
		private float minSwipeDist  = 50.0f;
		private float maxSwipeTime = 0.5f;
		
		/// <summary>
		/// This is the lerp length for button moves. Because ProcessFirstInput advances five units
		/// per second, 2.5 takes half a second, while swipe moves use a length of 1, which takes
		/// 0.2 seconds.
		/// </summary>
		public float moveDuration = 2.5f;
		private float lerpTime;
		private float currentLerpTime;
		/// <summary>
		/// A value of 1 means the last move counts as finished, so the first input is allowed to
		/// start a move.
		/// </summary>
		private float perc = 1;
		
		public bool limitMovement = true;
		public Vector3 minPosLimit = new Vector3(-2f,-2f,-2f); 
		public Vector3 maxPosLimit = new Vector3(2f,2f,2f); 
		[HideInInspector]  public Vector3 startPos; 
		[HideInInspector]  public Vector3 endPos;
		
		public UnityEvent playerDied = new UnityEvent();

		public bool firstMove = true;
		public bool dead = false;
		Button butt;
		bool firstInput = false;
		public bool justJump = false;
		Behaviour count;
		Behaviour hScore;
		GameObject pointer;
		public AudioClip bumb;
		AudioSource source;
		/// <summary>
		/// Starts true, so MayMove refuses every step until FirstMove or StageReset clears it; Kill
		/// sets it again.
		/// </summary>
		bool movementBypass = true;
		public bool Lcol, Rcol, Ucol, Dcol;
		GameObject SwampM;
		public Animator buttons;
		Behaviour thunder, ast, bomb, ball, varveklis, hands, spider, plane, cloud;
		public GameObject chicken,UFO;
		Animator blade, blade1, spike, cannon, gates, laser, snowman, sharky;
		public GameObject swampLineHazards;
		
		/// <summary>
		/// Caches hazard components from FD_References, so those objects must already be assigned
		/// when this runs; InitHazards later only toggles them.
		/// </summary>
		void Awake()
		{
			
			this.sharky = FD_References.Instance.Sharky.GetComponent<Animator> ();
			this.snowman = FD_References.Instance.Snowman.GetComponent<Animator> ();
			this.cloud = FD_References.Instance.Lvl14.GetComponent<CouldLvl> ();
			this.plane = FD_References.Instance.Lvl4.GetComponent<PlaneLvl> ();
			this.SwampM = FD_References.Instance.SwampM;
			this.blade = FD_References.Instance.Blade.GetComponent<Animator>();
			this.blade1 = FD_References.Instance.Blade1.GetComponent<Animator> ();
			this.swampLineHazards = FD_References.Instance.LandAnim;
			this.spider = FD_References.Instance.Lvl24.GetComponent<SpiderLvl>();
			this.hands = FD_References.Instance.Lvl23.GetComponent<HandsLvl>();
			this.laser = FD_References.Instance.Laser.GetComponent<Animator>();
			this.gates = FD_References.Instance.GatesM.GetComponent<Animator>();
			this.bomb = FD_References.Instance.Lvl18.GetComponent<BombaLvl>();
			this.cannon = FD_References.Instance.Cannon.GetComponent<Animator>();
			this.spike = FD_References.Instance.Spike.GetComponent<Animator>();
			this.thunder = FD_References.Instance.Lvl3.GetComponent<Lighting>();
			this.ball = FD_References.Instance.Lvl6.GetComponent<Ball>();
			this.ast = FD_References.Instance.Lvl7.GetComponent<Asteroidlvl>();
			this.varveklis = FD_References.Instance.Lvl10.GetComponent<VarveklisLvl>();
			this.butt = FD_References.Instance.stageTitle.GetComponent<Button> ();
		}
		
		void OnEnable() {
			source = GetComponent<AudioSource>();
			this.count = FD_References.Instance.Count.GetComponent<Animator> ();
			// The countdown and score animators stay off until InitStage enables them.
			count.enabled = false;
			this.hScore = FD_References.Instance.scoreText.GetComponent<Animator> ();
			hScore.enabled = false;
			this.pointer = FD_References.Instance.Point;
			
			this.startPos = transform.position;
			this.endPos = transform.position;

			// Both listeners bind to the progression that is current at enable time. OnDisable
			// removes both.
			GameModeProgression.onStageSwitchTrigger.AddListener (StageReset);
			GameModeProgression.onStageBeginTrigger.AddListener (ModeReset);
		}

		private void ModeReset() {
			Debug.Log ("mode switch: resetting player mover");
			// Clears only the side flags; unlike StageReset, it leaves movementBypass as it is.
			this.Dcol = this.Lcol = this.Rcol = this.Ucol = false;
		}

		private void StageReset() {
			Debug.Log ("stage switch: resetting player mover");
			// A stage switch re-enables movement and drops collision flags left over from the
			// previous stage's colliders.
			this.movementBypass = false;
			this.Dcol = this.Lcol = this.Rcol = this.Ucol = false;
		}

		void OnDisable() {
			if (GameModeProgression.onStageSwitchTrigger != null) {
				GameModeProgression.onStageSwitchTrigger.RemoveListener (StageReset);
				GameModeProgression.onStageBeginTrigger.RemoveListener (ModeReset);
			}
		}
		
		public void OnTriggerEnter(Collider col) 
		{
			// Each flag is set on entering, and cleared on leaving, a collider that carries the
			// matching tag; one collider can set several flags.
			if(AllTheTags.Tags.HasTag(col.gameObject, "Lcol")){
				
				Lcol = true;
			}
			if(AllTheTags.Tags.HasTag(col.gameObject, "Rcol")){
				
				Rcol = true;
			}
			if(AllTheTags.Tags.HasTag(col.gameObject, "Ucol")){
				
				Ucol = true;
			}
			if(AllTheTags.Tags.HasTag(col.gameObject, "Dcol")){
				
				Dcol = true;
			}
		}
		public void OnTriggerExit(Collider col) 
		{
			if(AllTheTags.Tags.HasTag(col.gameObject, "Lcol")){
				
				Lcol = false;
			}
			if(AllTheTags.Tags.HasTag(col.gameObject, "Rcol")){
				
				Rcol = false;
			}
			if(AllTheTags.Tags.HasTag(col.gameObject, "Ucol")){
				
				Ucol = false;
			}
			if(AllTheTags.Tags.HasTag(col.gameObject, "Dcol")){
				
				Dcol = false;
			}
		}

		void Update () {
			if (Input.touchCount > 0)
			{
				foreach (Touch touch in Input.touches)
				{
					switch (touch.phase)
					{
					case TouchPhase.Began :
						// bind start point of gesture:
						isSwipe = true;
						fingerStartTime = Time.time;
						fingerStartPos  = touch.position;
						break;
						
					case TouchPhase.Canceled :
						// gesture cancelled:
						isSwipe = false;
						break;
						
					case TouchPhase.Ended :
						// checking if gesture deemed valid:
						float gestureTime = Time.time - fingerStartTime;
						float gestureDist = (touch.position - fingerStartPos).magnitude;
						
						if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
						{
						    // FirstMove runs before the MayMove checks, so the swipe that clears
						    // movementBypass can already move.
						    FirstMove();

							Vector2 direction = touch.position - fingerStartPos;
							Vector2 swipeType = Vector2.zero;
							
							// The larger axis wins: a swipe of (80, -30) pixels becomes (1, 0),
							// which is an east move.
							if(Mathf.Abs(direction.x) > Mathf.Abs(direction.y)) {
								swipeType = Vector2.right * Mathf.Sign(direction.x);
							}
							else {
								swipeType = Vector2.up * Mathf.Sign(direction.y);
							}
							
							if(swipeType.x != 0.0f){
								if(swipeType.x < 0.0f && MayMove()){
									endPos = MovePositionWest(this.transform);
								}
								if(swipeType.x > 0.0f && MayMove()){
									endPos = MovePositionEast(this.transform);
								}
							}
							
							if(swipeType.y != 0.0f){
								if(swipeType.y > 0.0f && MayMove()){
									endPos = MovePositionNorth(this.transform);
								}
								if(swipeType.y < 0.0f && MayMove()){
									endPos = MovePositionSouth(this.transform);
								}
							}

							// Steps land on whole units; with the default limits, a west step from
							// z = 2 to 3 is clamped back to 2.
							endPos = LimitMovement(this.transform.position, endPos, minPosLimit, maxPosLimit);
							
							if(swipeType.x < 0.0f || swipeType.x > 0.0f || swipeType.y > 0.0f || swipeType.y < 0.0f){
								InitStage();

								CheckAndResetMoveInterpol();
							}
						    startPos = gameObject.transform.position;
						}
						break;
					
					}
				}
			}


			ProcessFirstInput ();

			// startPos is reset to the current position both before and after input handling, so
			// each lerp call starts from where the object is now.
			startPos = gameObject.transform.position;
			
			// FirstMove runs before the direction checks, so the first press can already pass
			// MayMove.
			if(Input.GetButtonDown("up") || Input.GetButtonDown("down") || Input.GetButtonDown("left") || Input.GetButtonDown("right")){
				FirstMove();
				CheckAndResetMoveInterpol();
			}

			if(Input.GetButtonDown("right") && MayMove()) 
				endPos = MovePositionEast(this.transform);
			if(Input.GetButtonDown("left") && MayMove()) 
				endPos = MovePositionWest(this.transform);
			if(Input.GetButtonDown("up") && MayMove()) 
				endPos = MovePositionNorth(this.transform);
			if(Input.GetButtonDown("down") && MayMove()) 
				endPos = MovePositionSouth(this.transform);
			
			endPos = LimitMovement(this.transform.position, endPos, minPosLimit, maxPosLimit);

			if(Input.GetButtonDown("up") || Input.GetButtonDown("down") || Input.GetButtonDown("left") || Input.GetButtonDown("right")){
				// justJump was just set by CheckAndResetMoveInterpol when a move could start, so
				// such a press swaps the start UI for the game UI.
				if(justJump){
					InitStage();
				}

				// When a move could start, this overrides the length 1 set just above with
				// moveDuration.
				if (perc == 1) {
					lerpTime = moveDuration;
					currentLerpTime = 0;
					firstInput = true;
					justJump = true;
				}
			}

			startPos = gameObject.transform.position;
			
			ProcessFirstInput ();
		}
		void UpdateGameObjectPosition(Vector3 startPos, Vector3 endPos, float perc) {
			gameObject.transform.position  = Vector3.Lerp(startPos, endPos, perc);
		}
		void ProcessFirstInput(){
			if (firstInput) {
				// At 60 frames per second with lerpTime 2.5, this adds about 0.083 per frame, so
				// perc rises by about 0.033 per frame. Each frame moves the fraction perc of the
				// remaining way. Once currentLerpTime reaches lerpTime, perc is at least 1, and
				// Vector3.Lerp clamps it and places the object on endPos, as MayMove requires.
				currentLerpTime += Time.deltaTime * 5;
				perc = currentLerpTime / lerpTime;
				UpdateGameObjectPosition(startPos, endPos, perc);
				
				// Forcing 1 above 0.8 lets the perc == 1 checks accept the next input before the
				// object arrives, though MayMove still refuses a new step until it does.
				if (perc > 0.80) {
					perc = 1;
				}
				
				if (Mathf.Round(perc) == 1) {
					justJump = false;
				}
			}
		}
		void CheckAndResetMoveInterpol(){
			if (perc == 1) {
				lerpTime = 1;
				currentLerpTime = 0;
				firstInput = true;
				justJump = true;
			}
		}
		public bool MayMove() {
			// Unity's Vector3 == allows only a tiny tolerance, so the object must have finished
			// its lerp onto endPos.
			return !this.movementBypass && this.gameObject.transform.position == this.endPos;
		}
		
		/// <summary>
		/// West and east step along z (+1 and -1), and north and south step along x (+1 and -1).
		/// North is blocked by Dcol and south by Ucol, and a blocked step returns the current
		/// position.
		/// </summary>
		Vector3 MovePositionWest(Transform transf)
		{
			if(Lcol)
			{
				return transf.position;
			}
			else
			{
				Vector3 tmp = transf.position;
				return new Vector3(tmp.x, transf.position.y, transf.position.z+1.0f);
			}
		}
		Vector3 MovePositionEast(Transform transf)
		{
			if(Rcol)
			{
				return transf.position;
			}
			else
			{
				Vector3 tmp = transf.position;
				return  new Vector3(tmp.x, transf.position.y, transf.position.z-1.0f);
			}
		}
		Vector3 MovePositionNorth(Transform transf)
		{
			if(Dcol)
			{
				return transf.position;
			}
			else
			{
				Vector3 tmp = transf.position;
				return  new Vector3(tmp.x+1.0f, transf.position.y, transf.position.z);
			}
		}
		Vector3 MovePositionSouth(Transform transf)
		{
			if(Ucol)
			{
				return transf.position;
			}
			else
			{
				Vector3 tmp = transf.position;
				return  new Vector3(tmp.x-1.0f, transf.position.y, transf.position.z);
			}
		}
		
		/// <summary>
		/// Each axis is clamped on its own to the range minPos to maxPos; with limitMovement false,
		/// endPos is returned unchanged.
		/// </summary>
		Vector3 LimitMovement(Vector3 curPos, Vector3 endPos, Vector3 minPos, Vector3 maxPos)
		{
			if(!limitMovement)
				return endPos;
			
			Vector3 newDir = endPos;
			
			if(newDir.x <= minPos.x)
				newDir.x = minPos.x;
			else if(newDir.x >= maxPos.x)
				newDir.x = maxPos.x;
			
			if(newDir.y <= minPos.y)
				newDir.y = minPos.y;
			else if(newDir.y >= maxPos.y)
				newDir.y = maxPos.y;
			
			if(newDir.z <= minPos.z)
				newDir.z = minPos.z;
			else if(newDir.z >= maxPos.z)
				newDir.z = maxPos.z;
			
			return newDir;
		}
		
		void FirstMove(){
			// Runs only while firstMove is true. It revives the player, allows movement, and
			// enables and initialises the falling-object spawner if one exists before enabling the
			// hazards.
			if(firstMove){
				this.dead = false;
				this.movementBypass = false;
				if (FallingStones.Instance) {
					FallingStones.Instance.enabled = true;
					FallingStones.Instance.InitSpawners ();
				}
				firstMove = false;
				
				InitHazards();
			}
		}

		void InitHazards() {
			thunder.enabled = true;
			ball.enabled = true;
			ast.enabled = true;
			UFO.SetActive (true);
			varveklis.enabled = true;
			spike.enabled = true;
			cannon.enabled = true;
			bomb.enabled = true;
			gates.enabled = true;
			laser.enabled = true;
			hands.enabled = true;
			spider.enabled = true;
			blade.enabled = true;
			blade1.enabled = true;
			swampLineHazards.SetActive (true);
			chicken.SetActive (true);
			plane.enabled = true;
			cloud.enabled = true;
			snowman.enabled = true;
			sharky.enabled = true;
		}
		
		void InitStage(){
			buttons.enabled = true;
			count.enabled = true;
			hScore.enabled = true;
			
			this.pointer.SetActive (false);
			this.butt.enabled = false;
			FD_References.Instance.scoreText.enabled = false;
			FD_References.Instance.gameModeText.enabled = false;
		}
		
		public void Kill() {
			// Repeated kills return here, so playerDied fires once until dead is cleared again.
			if (dead) {
				return;
			}
			dead = true;

			Debug.Log ("Player killed!");

			Animator anim = FD_References.Instance.Žaidėjas.GetComponent<Animator>(); 
			AnimatorControl animContr = FD_References.Instance.Žaidėjas.GetComponent<AnimatorControl>();
			
			anim.enabled = false;
			animContr.enabled = false;
			
			// Movement is blocked before playerDied fires, so listeners such as CancelWave and
			// GameOver run with the player already frozen.
			movementBypass = true;

			playerDied.Invoke ();

			AutoShowNavigationBar nav = FindObjectOfType<AutoShowNavigationBar> ();
			if (nav) {
				nav.Show ();
			}
		}
	}
}
