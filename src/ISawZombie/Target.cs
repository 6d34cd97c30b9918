/*
 * Declares a 2D trigger object with an Animator assigned in the inspector through SerializeField.
 */
namespace ISawZombie
{
    using PigeonCoopToolkit.AllTheTags;
    using UnityEngine;

    public class Target : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        private void OnTriggerEnter2D(Collider2D other)
        {
            
        }
    }
}
