using UnityEngine;

namespace FallingDanger
{
	/// <summary>
	/// The execution order of a script class: lower runs earlier (Awake, OnEnable, Update).
	/// </summary>
	public class ScriptOrderAttribute : DefaultExecutionOrder
	{
		public ScriptOrderAttribute(int order) : base(order)
		{
		}
	}
}
