/*
 * Drop enables the assigned animator. Destroy removes the referenced plane object, which need not
 * be this one.
 */
using UnityEngine;

namespace FallingDanger
{
    public class Plane : MonoBehaviour
    {
        public Animator anim;
        public GameObject plane;

        void Drop()
        {
            anim.enabled = true;
        }

        void Destroy()
        {
            Destroy(plane);
        }
    }
}
