/*
 * Plays the visual effects of one leaf, all as calls to demo.MoveDistant and demo.ChangeAlpha.
 * ShakeLeaf and ShakeLeaf2 pass a curve that goes from 0 up to 1 at its midpoint and back to 0,
 * with a small downward offset. CreateWater spawns two copies of Water under WaterPoint and sends
 * them down to the left and to the right. Player calls ShakeLeaf on the leaf it jumps from or
 * lands on, and CreateWater on landing.
 */
using UnityEngine;

namespace JumpingSky
{
	public class LeafController : MonoBehaviour
	{

		public GameObject Water;
		public Transform WaterPoint;

		// Use this for initialization
		void Start ()
		{
		
		}
	
		// Update is called once per frame
		void Update ()
		{
		
		}

		public void ShakeLeaf ()
		{
			// Any exception from removing a TweenPosition left on the leaf is ignored, so the
			// shake below still starts.
			try {
				Destroy (gameObject.GetComponent<TweenPosition> ());
			} catch {
			}
			Keyframe[] shake = new Keyframe [3];
			shake [0] = new Keyframe (0, 0);
			shake [1] = new Keyframe (0.5f, 1);
			shake [2] = new Keyframe (1, 0);
			demo.MoveDistant (gameObject, new Vector2 (0, 0), new Vector2 (0f, -0.12f), 0.2f, shake, 1);
		}

		/// <summary>
		/// Same curve as ShakeLeaf but with a deeper dip of 0.2 over 0.25, and it leaves any
		/// existing TweenPosition in place.
		/// </summary>
		public void ShakeLeaf2 ()
		{
			Keyframe[] shake = new Keyframe [3];
			shake [0] = new Keyframe (0, 0);
			shake [1] = new Keyframe (0.5f, 1);
			shake [2] = new Keyframe (1, 0);
			demo.MoveDistant (gameObject, new Vector2 (0, 0), new Vector2 (0f, -0.2f), 0.25f, shake, 1);
		}

		public void CreateWater ()
		{

			GameObject w = Instantiate (Water, WaterPoint.position, Quaternion.identity) as GameObject;
			// Parenting to WaterPoint makes the offsets passed below follow the leaf's transform.
			w.transform.parent = WaterPoint;
			w.transform.rotation = Quaternion.Euler (0, 0, 0);
			Keyframe[] shake = new Keyframe [2];
			shake [0] = new Keyframe (0, 0);
			shake [1] = new Keyframe (1, 1);
			demo.MoveDistant (w, new Vector2 (0, 0), new Vector2 (-0.25f, -0.4f), 0.25f, shake, 1);

			Keyframe[] shake2 = new Keyframe [2];
			shake2 [0] = new Keyframe (0, 0);
			shake2 [1] = new Keyframe (1, 1);
			demo.ChangeAlpha (w, 1f, 0.25f, 0.25f, 0.05f, shake2, 1);
			// Destroyed 0.3 seconds after spawning, just after the 0.25 duration passed to
			// MoveDistant.
			Destroy (w, 0.3f);

			GameObject w1 = Instantiate (Water, WaterPoint.position, Quaternion.identity) as GameObject;
			w1.transform.parent = WaterPoint;
			// The second copy mirrors the first: it is turned 45 degrees and moves toward positive
			// x.
			w1.transform.rotation = Quaternion.Euler (0, 0, 45);
			Keyframe[] shake1 = new Keyframe [2];
			shake1 [0] = new Keyframe (0, 0);
			shake1 [1] = new Keyframe (1, 1);
			demo.MoveDistant (w1, new Vector2 (0, 0), new Vector2 (0.25f, -0.4f), 0.25f, shake1, 1);

			Keyframe[] shake5 = new Keyframe [2];
			shake5 [0] = new Keyframe (0, 0);
			shake5 [1] = new Keyframe (1, 1);
			demo.ChangeAlpha (w1, 1f, 0.25f, 0.25f, 0.05f, shake5, 1);
			Destroy (w1, 0.3f);

		}

	}

}
