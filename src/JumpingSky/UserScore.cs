/*
 * Holds a username and a score, both as public string fields.
 */
using UnityEngine;

namespace JumpingSky
{
	public class UserScore : MonoBehaviour
	{

		public string username;
	
		public string score;
	
		public UserScore (string name, string score)
		{
			this.username = name;
			this.score = score;
		}
	}
}
