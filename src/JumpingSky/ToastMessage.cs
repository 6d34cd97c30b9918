/*
 * Shows a text toast by setting the msg label and opening the scale animation. Each show cancels
 * the pending close and restarts a three-second timer.
 */
using UnityEngine;

namespace JumpingSky
{ 
	public class ToastMessage : MonoBehaviour
	{
	
		public GameObject msg;
	
		public void show (string text)
		{
			msg.GetComponent<UILabel>().text = text;
		
			this.GetComponent<UIScaleAnimation>().open();
			
			CancelInvoke("closeToast");
			
			Invoke("closeToast",3f);
		}
	
		void Start ()
		{
		
		}
	
		public void closeToast ()
		{
			this.GetComponent<UIScaleAnimation>().close();
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
	}
}
