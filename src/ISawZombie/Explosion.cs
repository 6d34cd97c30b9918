/*
 * Plays the bomb sound through the UIScript object's AudioSource when that object exists. It then
 * deactivates itself on its Spine animation's End event.
 */
namespace ISawZombie
{
    using Spine.Unity;
    using UnityEngine;

    public class Explosion : MonoBehaviour
    {
        public GameObject triggerCheck;
        SkeletonAnimation skeletonAnimation;

        private void Start()
        {
            GameObject uiScript = GameObject.Find("UIScript");
            if (uiScript != null)
            {
                uiScript.GetComponent<AudioSource>().PlayOneShot(uiScript.GetComponent<GamePlayUIScript>().bombSound);
            }
            // The handler runs on the state's End event for any track and deactivates this object;
            // it does not destroy it.
            this.GetComponent<SkeletonAnimation>().state.End += delegate (Spine.AnimationState state, int trackIndex)
            {
                this.gameObject.SetActive(false);
            };


            

        }

        private void Update()
        {
        }

    }
}
