/*
 * Stops each active AudioSource found in the loaded scenes whenever this component is enabled.
 */
using UnityEngine;

public class StopAllAudio : MonoBehaviour {
    private AudioSource[] allAudioSources; void StopAudio() {
	allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
	foreach (AudioSource audioS in allAudioSources) { 
	    audioS.Stop(); 
	}
    }
    
    void OnEnable(){
	StopAudio();
    }
}
