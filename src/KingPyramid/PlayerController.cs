using UnityEngine;

namespace KingPyramid
{
	/// <summary>
	/// The player of this game; its layer decides what can kill it.
	/// </summary>
	public class PlayerController : MonoBehaviour
	{
	}
}
