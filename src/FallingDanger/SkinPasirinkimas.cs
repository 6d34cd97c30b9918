/*
 * Keeps the chosen skin as a static index shared with the skin buttons and saves it under skinPref
 * every frame. It shows the matching child sprite object of the Žaidėjas reference and hides the
 * other five. Start loads the saved index, defaulting to 1, and finds six children by name. Update
 * maps 1 to default, 2 to beach, 3 to rocker, 4 to spooky, 5 to angel and 6 to astronaut. The two
 * prompt strings are used by the skin entries as labels.
 */
namespace FallingDanger
{
    using UnityEngine;

    public class SkinPasirinkimas : MonoBehaviour
    {
        public static string BUY_PREVIOUS_FIRST = "PURCHASE PREVIOUS FIRST";
        public static string TAP_TO_SELECT_SKIN = "TAP CHARACTER TO SELECT";

        private GameObject defaultSkin;
        private GameObject beachSkin;
        private GameObject astronautSkin;
        private GameObject angelSkin;
        private GameObject rockerSkin;
        private GameObject spookySkin;

        /// <summary>
        /// The field is static so RockerSkin and SpookySkin can set it without a reference. A value
        /// outside 1 to 6 matches no branch in Update and leaves the last active sprites as they
        /// were.
        /// </summary>
        public static int skin;

        private void Start()
        {
            skin = PlayerPrefs.GetInt("skinPref", 1);
            // With a plain name, Transform.Find looks only at direct children; if a child is
            // missing, Find returns null and .gameObject throws, so all six children must exist.
            defaultSkin = FD_References.Instance.Žaidėjas.transform.Find("defaultss").gameObject;
            beachSkin = FD_References.Instance.Žaidėjas.transform.Find("beachss").gameObject;
            astronautSkin = FD_References.Instance.Žaidėjas.transform.Find("astronautss").gameObject;
            angelSkin = FD_References.Instance.Žaidėjas.transform.Find("angelss").gameObject;
            rockerSkin = FD_References.Instance.Žaidėjas.transform.Find("rockerss").gameObject;
            spookySkin = FD_References.Instance.Žaidėjas.transform.Find("spookyss").gameObject;

            // The default skin is left active here; the first Update then switches the visible
            // skin to match the loaded index.
            beachSkin.SetActive(false);
            astronautSkin.SetActive(false);
            angelSkin.SetActive(false);
            rockerSkin.SetActive(false);
            spookySkin.SetActive(false);
        }

        private void Update()
        {
            // Writing every frame keeps the saved value in step with whatever a button set, with
            // no separate save call.
            PlayerPrefs.SetInt("skinPref", skin);

            // These are separate if-blocks, but only one can match because skin holds a single
            // value; each block turns one sprite on and the other five off.
            if (skin == 1)
            {
                defaultSkin.SetActive(true);
                beachSkin.SetActive(false);
                astronautSkin.SetActive(false);
                angelSkin.SetActive(false);
                rockerSkin.SetActive(false);
                spookySkin.SetActive(false);
            }

            if (skin == 2)
            {
                beachSkin.SetActive(true);
                defaultSkin.SetActive(false);
                astronautSkin.SetActive(false);
                angelSkin.SetActive(false);
                rockerSkin.SetActive(false);
                spookySkin.SetActive(false);
            }

            if (skin == 3)
            {
                rockerSkin.SetActive(true);
                beachSkin.SetActive(false);
                astronautSkin.SetActive(false);
                defaultSkin.SetActive(false);
                angelSkin.SetActive(false);
                spookySkin.SetActive(false);
            }

            if (skin == 4)
            {
                spookySkin.SetActive(true);
                defaultSkin.SetActive(false);
                beachSkin.SetActive(false);
                angelSkin.SetActive(false);
                rockerSkin.SetActive(false);
                astronautSkin.SetActive(false);
            }

            if (skin == 5)
            {
                angelSkin.SetActive(true);
                defaultSkin.SetActive(false);
                beachSkin.SetActive(false);
                astronautSkin.SetActive(false);
                spookySkin.SetActive(false);
                rockerSkin.SetActive(false);
            }

            if (skin == 6)
            {
                astronautSkin.SetActive(true);
                defaultSkin.SetActive(false);
                beachSkin.SetActive(false);
                rockerSkin.SetActive(false);
                angelSkin.SetActive(false);
                spookySkin.SetActive(false);
            }
        }
    }
}
