/*
 * Plays one of five assigned clips through this object's AudioSource, chosen by an integer id;
 * Player uses 1 on jumps, 2 on rocket pickups and 3 on gold.
 */
using UnityEngine;

namespace JumpingSky
{
	public class MuicControll : MonoBehaviour
	{

		public AudioClip Jump;
		public AudioClip Fire;
		public AudioClip GetDiamond;
		public AudioClip gameover;
		public AudioClip rocket;
		// Use this for initialization
		void Start ()
		{
		
		}
	
		// Update is called once per frame
		void Update ()
		{
		
		}

		public void playSound (int id)
		{
			// Ids outside 1 to 5 match no case and play nothing.
			switch (id) {
			case 1:
				GetComponent<AudioSource> ().PlayOneShot (Jump, 1f);
				break;
			case 2:
				GetComponent<AudioSource> ().PlayOneShot (Fire, 1f);
				break;
			case 3:
				GetComponent<AudioSource> ().PlayOneShot (GetDiamond, 1f);
				break;
			case 4:
				GetComponent<AudioSource> ().PlayOneShot (gameover, 1f);
				break;
			case 5:
				GetComponent<AudioSource> ().PlayOneShot (rocket, 1f);
				break;
			}
		}

	}

}
