/*
 * Component whose OnEnable is empty, so it adds no behaviour.
 */
using UnityEngine;

namespace FallingDanger
{
	public class BalaLvl : MonoBehaviour
	{
		private void OnEnable()
		{
		}
	}
}
