/*
 * Turns a two-finger vertical swipe that suddenly speeds up into a named event on the injected
 * EventManager. Update checks each frame that has exactly two touches. If the fingers are too far
 * apart or the midpoint moves mostly sideways, the frame ends early; otherwise the midpoint's
 * movement is compared with the movement stored from the last accepted frame. Any frame without
 * exactly two touches clears that stored movement, so a new gesture needs one frame to set a
 * baseline before it can fire.
 */
namespace Capsules
{
    using _Common;
    using System.Collections.Generic;
    using UnityEngine;
    using Zenject;

    public class TwoFingerSwipeActionEventTrigger : MonoBehaviour
    {
        /// <summary>
        /// Listeners register under this name on the EventManager; the arguments carry a
        /// SwipeDirection of "up" or "down".
        /// </summary>
        public static string twoFingerSwipeActionEventName = "twoFingerSwipeActionTriggered";

        [Inject]
        private readonly EventManager _em;

        private Vector3 prevMousePosition;

        private float swipeVerticalityThreshold = 0.7f;
        /// <summary>
        /// Compared against the squared distance between the touches, so 400000 allows fingers
        /// about 632 pixels apart.
        /// </summary>
        public float touchSeparationThreshold = 400000;
        /// <summary>
        /// Fires when the midpoint moves at least this many times farther than in the last accepted
        /// frame: with 2, a previous 5 px followed by 12 px fires, but 9 px does not.
        /// </summary>
        public float actionThreshold = 2f;

        private Vector2 prevMidpointDelta = Vector2.zero;
        private Vector2 moveDelta = Vector3.zero;

        private void Awake()
        {
        }

        private void Update()
        {
            if (Input.touchCount == 2)
            {
                var touchZero = Input.GetTouch(0);
                var touchOne = Input.GetTouch(1);

                var touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                var touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                var currentTouchesSeparation = (touchZero.position - touchOne.position).sqrMagnitude;
                if (currentTouchesSeparation > touchSeparationThreshold)
                {
                    return;
                }

                // check if swipe is vertical
                var midpoint = (touchOne.position + touchZero.position) * 0.5f;
                var midpointDelta = (touchOne.deltaPosition + touchZero.deltaPosition) * 0.5f;
                var midpointDeltaMag = midpointDelta.magnitude;
                var midpointNorm = midpointDelta.normalized;
                // Passes when |y| is at least |x| / 0.7 on the unit direction, which is within
                // about 35 degrees of vertical. A zero delta normalizes to zero and passes.
                var verticality = Mathf.Abs(midpointNorm.y) >= Mathf.Abs(midpointNorm.x / swipeVerticalityThreshold);
                if (!verticality)
                    return;

                var prevMidpointDeltaMag = prevMidpointDelta.magnitude;
                var prevMidpointDeltaNorm = prevMidpointDelta.normalized;

                // Skips the first accepted frame after a reset, when there is no baseline to
                // compare with.
                if (prevMidpointDeltaMag > float.Epsilon)
                {
                    if (midpointDeltaMag >= actionThreshold * prevMidpointDeltaMag)
                    {
                        var eventArgs = new Dictionary<string, object>()
                        {
                            { "SwipeDirection", midpointNorm.y > 0 ? "up":"down" }
                        };

                        Debug.Log("Two finger swipe " + eventArgs["SwipeDirection"]);
                        _em.TriggerEvent(twoFingerSwipeActionEventName, eventArgs);
                    }
                }

                // Only frames that pass both filters reach this line, so a rejected frame leaves
                // the baseline from the last accepted one.
                prevMidpointDelta = midpointDelta;
            }
            else
            {
                // A new gesture starts from no baseline.
                prevMidpointDelta = Vector2.zero;
            }

            prevMousePosition = Input.mousePosition;
        }
    }
}
