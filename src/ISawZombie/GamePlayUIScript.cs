namespace ISawZombie
{
    using UnityEngine;

    /// <summary>
    /// The level's UI object, named "UIScript". Explosion plays bombSound through this object's
    /// AudioSource.
    /// </summary>
    public class GamePlayUIScript : MonoBehaviour
    {
        public AudioClip bombSound;
    }
}
