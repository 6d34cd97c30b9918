/*
 * Unity component exposing audio controls; both volume setters assign the single global
 * AudioListener.volume, so the last call sets it for all audio.
 */
using UnityEngine;

public class AudioSettingsService : MonoBehaviour {

	public void ToggleMusic(bool toggle)
	{
	}

	public void ToggleSFX(bool toggle)
	{
	}

	public void SetMusicVolume(float vol)
	{
		AudioListener.volume = vol;
	}

	public void SetSFXVolume(float vol)
	{
		AudioListener.volume = vol;
	}

	void RestoreAudioSettings()
	{
	}

	void Start()
	{
	}

	void Update()
	{
	}
}
