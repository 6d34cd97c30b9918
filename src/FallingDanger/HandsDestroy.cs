/*
 * Destroy removes the GameObject held in hands.
 */
using UnityEngine;

namespace FallingDanger
{
	public class HandsDestroy : MonoBehaviour
	{
		public GameObject hands;

		public void Destroy()
		{
			Object.Destroy(hands);
		}
	}
}
