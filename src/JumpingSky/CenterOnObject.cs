/*
 * Logs this object's world position to the console whenever the left mouse button is released.
 */
using UnityEngine;

namespace JumpingSky {
	public class CenterOnObject : MonoBehaviour {

		public UIScrollView dragPanel;
		void OnClick()
		{
		}
		
		void Update()
		{
			if(Input.GetMouseButtonUp(0))
			{
				print("pos "+transform.position);
				if(transform.position.x<0.6f && transform.position.x>-0.6f){

				}
			}
		}


		void OnMouseUp(){
		}
	}
}
