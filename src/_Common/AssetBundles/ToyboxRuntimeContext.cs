/*
 * Declares an empty MonoBehaviour with no fields or behavior of its own.
 */
using UnityEngine;

namespace _Common.AssetBundles
{
	public class ToyboxRuntimeContext : MonoBehaviour
	{
		public ToyboxRuntimeContext()
		{
		}
	}
}
