using System;
using System.Collections.Generic;
using UnityEngine;
using PigeonCoopToolkit.AllTheTags;

namespace JumpingSky
{
	/// <summary>
	/// Rising fire column: clears platforms and rain objects it touches and ends the run on contact
	/// with the player.
	/// </summary>
	public class FireController : MonoBehaviour {

		public float speed;
		public float speedPlus;
		public float Maxspeed;
		public float distance;

		public UISlider fireColumn;

		public WorldController World;

		public Transform Point;

		public Player player;

		public LayerMask layermask;

		float Speed;

		// Use this for initialization
		void Start () {
			SetUp ();
		}

		public void SetUp ()
		{

			Speed = speed;
		}

		// Update is called once per frame
		void Update () {

			if (World.State == WorldController.GameSate.RUNNING) {
				//Cast a ray in the up direction to gather info about collides
				RaycastHit2D hit = Physics2D.Raycast (Point.position,
					                   Vector2.up,
					                   0.2f,
					                   layermask);
				//If the ray detects a platform,
				if (hit.collider != null) {
					//delete it
					Destroy (hit.collider.gameObject);
				}

				checkPos ();
			}
		}

		/// <summary>
		/// Adds speedPlus per call, capped at Maxspeed.
		/// </summary>
		public void updatespeed ()
		{
			Speed += speedPlus;
			if (Speed >= Maxspeed)
				Speed = Maxspeed;
		}

		public void checkPos ()
		{
			Vector3 playerPos = player.gameObject.transform.position;

			// When the player is more than distance above the fire, it jumps upward at twice
			// Maxspeed to catch up. Movement is per frame, so the real speed depends on frame
			// rate.
			if (playerPos.y - transform.position.y > distance) {
				transform.position = new Vector3 (0, transform.position.y + (Maxspeed*2), 0);
			} else {
				transform.position = new Vector3 (0, transform.position.y + Speed, 0);
			}
		}

		//Override the OnTrigger2D
		void OnTriggerEnter2D (Collider2D col)
		{
			// Rain objects are removed whatever the game state; platforms and the player are
			// handled only while RUNNING.
			if (col.gameObject.HasTagEndingWith ("rain")) {
				World.gameRainArr.Remove(col.gameObject);
				Destroy (col.gameObject);
				print ("Xoaaaaaaaaa");
			}
			//If the game is in running mode
			if (World.State == WorldController.GameSate.RUNNING) {

				//and the object tag ends with platform
				if (col.gameObject.HasTagEndingWith ("Flatform")) {
					//delete it from the array list of platform in the world
					World.arrFlatform.Remove (col.gameObject);
					
					//delete the gameObject
					Destroy (col.gameObject);
				}

				if (col.gameObject.tag.EndsWith ("Player"))
					StartCoroutine (World.ShowGameOver ());
			}
		}

		
	}
}
