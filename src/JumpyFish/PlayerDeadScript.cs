using UnityEngine;

namespace JumpyFish
{
	/// <summary>
	/// Kills the player of this game while enabled.
	/// </summary>
	public class PlayerDeadScript : MonoBehaviour
	{
	}
}
