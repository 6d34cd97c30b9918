using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace FallingDanger
{
    /** Mygtukas is skini atgal i pagr. meniu pasikeicia skinas
    */
    public class ExitSkins : MonoBehaviour
    {

        private GameObject dead;
        private GameObject ward;

        // Start is called before the first frame update
        void Start()
        {
            dead = FD_References.Instance.Dead;
            ward = FD_References.Instance.Wardrobe;
        }

        public void ExitSkinsB()
        {
            // Returns to the game-over screen by swapping which panel is active. Both objects are
            // fetched in Start, so this handler relies on Start having run.
            dead.SetActive(true);
            ward.SetActive(false);
        }

    }

}
