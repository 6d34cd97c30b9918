/*
 * Fires one random child hazard every triggerInterval seconds, using the TriggerAnimator list
 * gathered on enable.
 */
using UnityEngine;

public class RisingWaterFloor : MonoBehaviour
{
    public float triggerInterval;

    private float triggerIntervalTimer;
    private TriggerAnimator[] hazardAnimatorTriggers;

    void OnEnable()
    {
        hazardAnimatorTriggers = GetComponentsInChildren<TriggerAnimator>();
    }

    void Update()
    {
        triggerIntervalTimer += Time.deltaTime;

        if (triggerIntervalTimer >= triggerInterval)
        {
            // Integer Random.Range excludes its upper bound, so any index from 0 to Length - 1 can
            // be picked.
            hazardAnimatorTriggers[Random.Range(0, hazardAnimatorTriggers.Length)].Trigger();
            triggerIntervalTimer = 0f;
        }
    }
}
