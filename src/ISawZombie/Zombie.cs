/*
 * Gives a Spine-animated zombie one of four random skins at start and kills it once when hit by
 * objects tagged blade, dart or menusaw. Death plays "die 2" at double speed, swaps the polygon
 * collider for the first box collider, shows blood and plays a skin-dependent sound. A menusaw
 * kill also loads MapScene after half a second.
 */
using UnityEngine;
using PigeonCoopToolkit.AllTheTags;

namespace ISawZombie{
	public class Zombie : MonoBehaviour {
		public GameObject zombieDie;
		public GameObject blood;
		public bool isDead;
		int randomZombieSkin;
		Spine.Unity.SkeletonAnimation animation;

		// Use this for initialization
		void Start () {
			isDead = false;
			// Integer Random.Range excludes the upper bound, so this yields 0 to 3, matching the
			// four skin cases.
			randomZombieSkin = Random.Range(0,4);
			animation = GetComponent<Spine.Unity.SkeletonAnimation>();
			switch (randomZombieSkin)
			{
			case 0:
				animation.skeleton.SetSkin("da xam");
				break;
			case 1: 
				animation.skeleton.SetSkin("da xanh");
				break;
			case 2: 
				animation.skeleton.SetSkin("toc do");
				break;
			case 3: 
				animation.skeleton.SetSkin("toc vang");
				break;
					
			}
			// Resets slots so the newly set skin's attachments are shown.
			animation.skeleton.SetSlotsToSetupPose();
		}

		void OnCollisionEnter2D(Collision2D coll){
			if (coll.gameObject.HasTag("blade") || coll.gameObject.HasTag("dart")){
				// isDead makes the death sequence run only once despite repeated hits.
				if(isDead == false){
					isDead = true;
					gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"die 2", false);
					gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = 2f;
					gameObject.GetComponent<PolygonCollider2D>().enabled = false;
					// Relies on component order: the first BoxCollider2D is the one enabled after
					// death.
					gameObject.GetComponents<BoxCollider2D>()[0].enabled = true;
					blood.SetActive(true);
					playDeadSound();
				}
			}
			else if(coll.gameObject.HasTag("movingpad")){
				return;
			}

			else if(coll.gameObject.HasTag("menusaw")){
				if (isDead==false){
					isDead = true;
					gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"die 2", false);
					gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = 2f;
					gameObject.GetComponent<PolygonCollider2D>().enabled = false;
					gameObject.GetComponents<BoxCollider2D>()[0].enabled = true;
					blood.SetActive(true);
					Invoke("playGame",0.5f);
			        playDeadSound();
				}
			}

		}

		void playDeadSound(){
			// Skins 0 and 1 use the first AudioSource, 2 and 3 the second, so at least two must
			// exist.
			switch (randomZombieSkin)
			{
			case 0:
				GetComponents<AudioSource>()[0].Play();
				break;
			case 1: 
				GetComponents<AudioSource>()[0].Play();
				break;
			case 2: 
				GetComponents<AudioSource>()[1].Play();
				break;
			case 3: 
				GetComponents<AudioSource>()[1].Play();
				break;
					
			}
		}

		void OnTriggerStay2D(Collider2D other){
			if (other.gameObject.HasTag("movingpad")){
				// Parenting makes the zombie move with the pad while overlapping it.
				transform.parent = other.transform;
			}
		}
		// Update is called once per frame
		void Update () {
		}


		void playGame(){
			UnityEngine.SceneManagement.SceneManager.LoadScene("MapScene");
		}
	}
}
