/*
 * Pinch-zooms and scroll-zooms the attached camera by changing its orthographic size each frame,
 * then clamps the result to orthoSizeLimits. Only orthographicSize changes, which affects
 * orthographic projection only.
 */
using UnityEngine;

namespace Capsules
{
    [RequireComponent(typeof(Camera))]
    public class CameraZoomInOut : MonoBehaviour
    {
        public float perspectiveZoomSpeed = 0.5f;
        public float orthoZoomSpeed = 0.5f;
        public Vector2 orthoSizeLimits;

        private Camera m_Camera;

        private float defaultSize;

        void Awake()
        {
            m_Camera = GetComponent<Camera>();

            // Captured at Awake but not read anywhere.
            defaultSize = m_Camera.orthographicSize;
        }

        void Update()
        {

            if (Input.touchCount == 2)
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

                // Positive when the fingers move together: a previous distance of 200 and a
                // current one of 180 give 20, times orthoZoomSpeed 0.5 adds 10 to the size and
                // zooms out.
                float difference = prevMagnitude - currentMagnitude;

                m_Camera.orthographicSize += difference * orthoZoomSpeed;
            }

            // Each scrolling frame moves the size by a fixed 10 × orthoZoomSpeed (5 by default):
            // scrolling back enlarges it, forward shrinks it.
            if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                m_Camera.orthographicSize += 10 * orthoZoomSpeed;
            }
            if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                m_Camera.orthographicSize -= 10 * orthoZoomSpeed;
            }

            ClampCameraSize();
        }

        void ClampCameraSize()
        {
            // Max then Min makes x the floor and y the ceiling; if x exceeds y, y wins.
            m_Camera.orthographicSize = Mathf.Max(m_Camera.orthographicSize, orthoSizeLimits.x);
            m_Camera.orthographicSize = Mathf.Min(m_Camera.orthographicSize, orthoSizeLimits.y);
        }
    }
}
