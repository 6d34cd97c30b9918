/*
 * Deactivates ropeToRemove when a tap or left click lands on this object's collider, using the
 * same screen-to-world overlap test as Bomb.
 */
namespace ISawZombie
{
    using UnityEngine;

    public class ButtonPlayScript : MonoBehaviour
    {
        public GameObject ropeToRemove;

        private void Start()
        {
        }

        private void Update()
        {
            // This runs on every frame where exactly one touch is down, so a held touch keeps
            // repeating the test.
            if (Input.touchCount == 1 || Input.GetMouseButtonDown(0))
            {
                Vector3 touchPosWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                Vector2 touchPosWorld2D = new Vector2(touchPosWorld.x, touchPosWorld.y);
                if (gameObject.GetComponent<Collider2D>() == Physics2D.OverlapPoint(touchPosWorld2D))
                {
                    ropeToRemove.SetActive(false);
                }
            }
        }
    }
}
