using UnityEngine;

/// <summary>
/// Sets a trigger on this object's Animator.
/// </summary>
[RequireComponent(typeof(Animator))]
public class TriggerAnimator : MonoBehaviour
{
    public string triggerName = "Trigger";

    public void Trigger()
    {
        GetComponent<Animator>().SetTrigger(triggerName);
    }
}
