/*
 * Plays one of three assigned AudioSources on request, each through its own public method.
 */
using UnityEngine;

public class AnimationSounds : MonoBehaviour {

	public AudioSource splash;
	public AudioSource splash2;
	public AudioSource die;
	
	public void PlaySplashSound(){
		splash.Play ();
	}
	
	public void PlaySplashSound2(){
		splash2.Play ();
	}
	
	public void PlayDeadSound(){
		die.Play ();
	}
}
