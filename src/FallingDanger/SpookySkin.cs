/*
 * Does for the spooky skin what RockerSkin does for the rocker skin, one step later in the chain.
 * Child 0 shows while the rocker skin is bought and the spooky one is not. Child 1 shows the
 * purchase-previous or tap-to-select prompt. spookyB selects skin index 4 and shows the ResetI
 * object.
 */
namespace FallingDanger
{
    using UnityEngine;
    using UnityEngine.UI;

    public class SpookySkin : MonoBehaviour
    {
        private GameObject resetI;

        /// <summary>
        /// resetI is fetched in Awake, so FD_References.Instance must already be available when
        /// this object wakes.
        /// </summary>
        private void Awake()
        {
            resetI = FD_References.Instance.ResetI;
        }

        private void Update()
        {
            int i = PlayerPrefs.GetInt("rockerIsjungtiPref");

            if (i == 1)
            {
                transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.GetComponent<Text>().text = SkinPasirinkimas.BUY_PREVIOUS_FIRST;
                transform.GetChild(1).gameObject.SetActive(true);
            }

            // This key is the same string SpookySkinPirkti.PLAYERPREFS_KEY holds. A bought spooky
            // skin overrides the outcome above and enables the Button.
            int spookyOnOFF = PlayerPrefs.GetInt("spookysIjungtiPref");
            if (spookyOnOFF == 1)
            {
               transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.GetComponent<Text>().text = SkinPasirinkimas.TAP_TO_SELECT_SKIN;
                transform.GetChild(1).gameObject.SetActive(true);
                GetComponent<Button>().enabled = true;
            }
        }

        public void spookyB()
        {
            SkinPasirinkimas.skin = 4;
            resetI.SetActive(true);
        }
    }
}
