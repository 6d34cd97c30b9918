/*
 * Gives a level its water splash. Start saves and replaces the shared splash particle colour and
 * the current map's ground-hit clip, and OnDisable puts both back.
 */
using UnityEngine;

namespace FallingDanger
{
	public class UpwaterLvl : MonoBehaviour
	{
		public Color splashParticleColor;
		public AudioClip splashAudioClip;

		Material _splashParticlesMat;
		ParticleSystem.MainModule _splashPartsMainMod;

		public GameObject off;

		AudioClip _prevAudioClip;
		Color _prevDropsColor;

		void Update ()
		{
			// Runs every frame, so off is hidden again on the next frame even if something else
			// activates it.
			off.SetActive(false);
		}

		void Start ()
		{
			Transform splashParticlesTransform = FD_References.Instance.Rock_3.transform.Find("Particle System");
			_splashPartsMainMod = splashParticlesTransform.GetComponent<ParticleSystem>().main;
			_splashParticlesMat = splashParticlesTransform.GetComponent<Renderer>().sharedMaterial;
			_prevDropsColor = _splashParticlesMat.color;
			_splashParticlesMat.color = splashParticleColor;
			_splashPartsMainMod.startColor = splashParticleColor;

			// CurrentMap is read again in OnDisable, so the clip is restored on whichever map is
			// current at that time.
			_prevAudioClip = StageSelector.Instance.CurrentMap.fallingDangerHitGround;
			StageSelector.Instance.CurrentMap.fallingDangerHitGround = splashAudioClip;
		}

		void OnDisable ()
		{
			_splashParticlesMat.color = _prevDropsColor;
			_splashPartsMainMod.startColor = _prevDropsColor;

			StageSelector.Instance.CurrentMap.fallingDangerHitGround = _prevAudioClip;
		}
	}
}
