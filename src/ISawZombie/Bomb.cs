/*
 * A 2D bomb that explodes when it is tapped or clicked directly, or when a dart-tagged object
 * collides with it. Either way it spawns the explosion prefab at its own position and deactivates
 * itself. When the selected level is 1, a tap also hides every object tagged tutorial first.
 */
namespace ISawZombie
{
    using PigeonCoopToolkit.AllTheTags;
    using System.Linq;
    using UnityEngine;

    public class Bomb : MonoBehaviour
    {
        public GameObject explosion;

        private void Start()
        {
        }

        private void Update()
        {
            // This passes on any frame where exactly one touch is down, or on the frame the left
            // mouse button is pressed; either way the point comes from Input.mousePosition.
            if (Input.touchCount == 1 || Input.GetMouseButtonDown(0))
            {
                // Only x and y of this world point are kept for the 2D overlap test below.
                Vector3 touchPosWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                Vector2 touchPosWorld2D = new Vector2(touchPosWorld.x, touchPosWorld.y);
                // OverlapPoint returns a single collider at the point; if it returns a different
                // collider that also covers the point, this tap is ignored.
                if (gameObject.GetComponent<Collider2D>() == Physics2D.OverlapPoint(touchPosWorld2D))
                {
                   
                    // The default of 1 means a missing key counts as level 1.
                    if (PlayerPrefs.GetInt(Constant.SELECTED_LEVEL,1) == 1)
                    {
                        Debug.Log("tutorial found ");
                        // Every object carrying the tutorial tag is deactivated; an empty result
                        // just skips the loop.
                        GameObject[] tutorial = Tags.FindGameObjectsWithTag("tutorial").ToArray();
                        if (tutorial != null)
                        {
                            for (var i = 0; i < tutorial.Length; i++)
                            {
                                tutorial[i].SetActive(false);
                            }
                        }
                        
                    }
                    Instantiate(explosion, transform.position, Quaternion.identity);
                    gameObject.SetActive(false);
                }
            }
        }

        private void OnCollisionEnter2D(Collision2D coll)
        {
            // Only dart-tagged objects set the bomb off; other collisions are ignored.
            if (Tags.HasTag(coll.gameObject, "dart"))
            {
                Instantiate(explosion, transform.position, Quaternion.identity);
                gameObject.SetActive(false);
            }
        }
    }
}
