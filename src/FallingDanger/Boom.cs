/*
 * Bomb destroys the GameObject held in bombz.
 */
using UnityEngine;

namespace FallingDanger
{
	public class Boom : MonoBehaviour
	{
		public GameObject bombz;

		public void Bomb()
		{
			Object.Destroy(bombz);
		}
	}
}
