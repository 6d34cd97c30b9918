/*
 * Drives a level intro panel from a saved flag. Start hides the level display and shows mapB, but
 * when the stored lvlPref is 0 it shows the display again and hides this panel at once.
 * LevelEnable shows mapCh, then after 0.35 seconds reveals the display, hides mapB, saves 0 and
 * deactivates the panel, so the next Start takes the 0 branch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
    public class LvlE : MonoBehaviour
    {

        public GameObject mapB;

        GameObject lvlNr;
        GameObject lvlD;

        public GameObject mapCh;

        /// <summary>
        /// Static, so every instance shares one value. PlayerPrefs.GetInt returns 0 for a missing
        /// key, so a fresh install takes the 0 branch.
        /// </summary>
        public static int  lvlPref;

        void Start ()
        {
            lvlPref = PlayerPrefs.GetInt("lvlPref");

            lvlD = FD_References.Instance.LvlD;
            lvlNr = FD_References.Instance.stageTitle.gameObject;

            lvlD.SetActive(false);
            lvlNr.SetActive(false);
            mapB.SetActive(true);

            if (lvlPref == 0)   {
                lvlD.SetActive(true);
                lvlNr.SetActive(true);
                gameObject.SetActive(false);
            }
        }

        public void LevelEnable ()  {
            StartCoroutine(MyCoroutine());
            mapCh.SetActive(true);
        }

        IEnumerator MyCoroutine ()  {
            yield return new WaitForSeconds(0.35f);
            lvlD.SetActive(true);
            lvlNr.SetActive(true);
            mapB.SetActive(false);
            lvlPref = 0;
            PlayerPrefs.SetInt("lvlPref", lvlPref);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Lowers the first child by 18 units while the button is held. The button-up method adds
        /// the same 18 back, so the two must run in pairs or the text drifts.
        /// </summary>
        public void _textAdjustPosOnButtonDown ()
        {
            Vector3 pos = transform.GetChild(0).localPosition;

            pos -= new Vector3(0, 18, 0);

            transform.GetChild(0).localPosition = pos;
        }

        public void _textAdjustPosOnButtonUp ()
        {
            Vector3 pos = transform.GetChild(0).localPosition;

            pos += new Vector3(0, 18, 0);

            transform.GetChild(0).localPosition = pos;
        }
    }
}
