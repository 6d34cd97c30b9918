/*
 * Switches a character slot's child objects: unlock swaps the "hidden" child for "show", and the
 * selection methods tint the "show" sprite gray or white.
 */
using UnityEngine;

namespace JumpingSky {
	public class CharUnlock : MonoBehaviour {

		// Use this for initialization
		void Start () {
			
		}
		public void unlock(){
			gameObject.transform.Find("hidden").gameObject.SetActive(false);
			gameObject.transform.Find("show").gameObject.SetActive(true);
		}

		public void notSelect(){
			gameObject.transform.Find("show").gameObject.GetComponent<UISprite>().color = Color.gray;
		}

		public void selected(){
			gameObject.transform.Find("show").gameObject.GetComponent<UISprite>().color = Color.white;
		}

	}
}
