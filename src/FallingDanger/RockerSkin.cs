/*
 * Updates the rocker skin's menu entry every frame from saved purchase flags. Child 0 shows only
 * while the beach flag is 1 and the rocker flag is not. Child 1 shows either the purchase-previous
 * prompt or the tap-to-select prompt. rockerB sets the shared skin index to 3 and shows the ResetI
 * object.
 */
namespace FallingDanger
{
    using UnityEngine;
    using UnityEngine.UI;

    public class RockerSkin : MonoBehaviour
    {
        private GameObject resetI;

        private void Start()
        {
            resetI = FD_References.Instance.ResetI;
        }

        private void Update()
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so before the beach skin is bought
            // the else branch runs.
            int i = PlayerPrefs.GetInt("beachIsjungtiPref");

            if (i == 1)
            {
                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.GetComponent<Text>().text = SkinPasirinkimas.BUY_PREVIOUS_FIRST;
                transform.GetChild(1).gameObject.SetActive(true);
            }
            // This is checked after the beach flag, so a bought rocker skin overrides both
            // outcomes above. The Button component is only ever enabled here, never disabled.
            int spookyOnOFF = PlayerPrefs.GetInt("rockerIsjungtiPref");
            if (spookyOnOFF == 1)
            {
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.GetComponent<Text>().text = SkinPasirinkimas.TAP_TO_SELECT_SKIN;
                transform.GetChild(1).gameObject.SetActive(true);
                GetComponent<Button>().enabled = true;
            }
        }

        public void rockerB()
        {
            // SkinPasirinkimas.Update reads this index on its next frame, saves it and activates
            // the rocker sprite.
            SkinPasirinkimas.skin = 3;
            resetI.SetActive(true);
        }
    }
}
