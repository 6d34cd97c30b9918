/*
 * Plays a timed intro driven by Unity Invoke timers. Start loops two sprite animations and pages
 * through textArray every 8 seconds. Once the texts end, tweens on nhanvat play, and FloatNhanVat
 * chains the hieuungArray reveal into the water animation, which ends by activating changeScene.
 * Progress lives only in the private counters, so each step depends on the order in which the
 * timers and public methods run.
 */
using UnityEngine;

namespace Hexapipe
{
    public class IntroControl : MonoBehaviour
    {
        public GameObject water;
        public GameObject nhanvat;
        public GameObject khoito;
        public GameObject khoinho;
        public GameObject hieuung;
        public GameObject otext;
        public GameObject[] textArray; // to attach texts
        public GameObject[] hieuungArray;
        public GameObject changeScene;
        public GameObject showScene;
        private int hieuUngCount = 0;
        /// <summary>
        /// khoinhocount cycles 1..3 and khoitocount cycles 1..2; both start at 1, so the first tick
        /// already advances the sprite.
        /// </summary>
        private int khoinhocount = 1;
        private int khoitocount = 1;
        /// <summary>
        /// textCount starts at 1, so NextText and showLastText never show textArray[0].
        /// </summary>
        private int textCount = 1;
        private int waterCount = 1;
        // Use this for initialization
        void Start()
        {
            // Invoke and InvokeRepeating find methods by name, so renaming any timed method here
            // silently stops its timer.
            InvokeRepeating("AnimKhoiNho", 0.2f, 0.2f);
            InvokeRepeating("AnimKhoiTo", 0.2f, 0.2f);
            Invoke("NextText", 8f);
        }

        void ChangeScene()
        {
            changeScene.SetActive(true);
        }

        public void toLevelScene() {
            PlayerPrefs.SetInt(Constant.INTRO_SCENE_PLAYED, 1);
            PlayerPrefs.Save();
            Application.LoadLevel("LevelScene");
        }

        void AnimHieuUng()
        {
            // Shows hieuungArray entries 0..7, one per 0.2 s tick; hieuungArray needs at least 8
            // entries. The ninth tick ends this repeat and starts AnimWater.
            if (hieuUngCount < 8)
            {
                hieuungArray[hieuUngCount].SetActive(true);
                hieuUngCount++;
            }
            else
            {
                hieuung.SetActive(false);
                CancelInvoke("AnimHieuUng");
                InvokeRepeating("AnimWater", 0.2f, 0.2f);
            }
        }

        void AnimWater()
        {
            // Sets sprites n1 through n8 in turn; the ninth tick stops the repeat and activates
            // changeScene 2 seconds later.
            if (waterCount < 9)
            {
                water.GetComponent<UISprite>().spriteName = "n"+waterCount;
                waterCount++;
            }
            else
            {
                CancelInvoke("AnimWater");
                Invoke("ChangeScene", 2f);
            }
        }

        void AnimKhoiNho()
        {
            // Example trace: the count goes 1→2→3→1, giving sprites khoi2, khoi3, khoi1, and the
            // cycle repeats.
            if (khoinhocount < 3)
            {
                khoinhocount++;
                khoinho.GetComponent<UISprite>().spriteName = "khoi" + khoinhocount;
            }
            else
            {
                khoinhocount = 1;
                khoinho.GetComponent<UISprite>().spriteName = "khoi" + khoinhocount;
            }
        }

        void AnimKhoiTo()
        {
            if (khoitocount < 2)
            {
                khoitocount++;
                khoito.GetComponent<UISprite>().spriteName = "khoito" + khoitocount;
            }
            else
            {
                khoitocount = 1;
                khoito.GetComponent<UISprite>().spriteName = "khoito" + khoitocount;
            }
        }

        public void NextText()
        {
            // From textCount 1 and 2 this shows textArray[1], then textArray[2], for 8 seconds
            // each. At 3 it closes otext and plays the first TweenPosition without rescheduling
            // itself.
            if (textCount < 3)
            {
                for (int i = 0; i < textArray.Length; i++)
                {
                    textArray[i].SetActive(false);
                }
                textArray[textCount].SetActive(true);
                textCount++;
                CancelInvoke("NextText");
                Invoke("NextText", 8f);
            }
            else if (textCount == 3)
            {
                otext.GetComponent<UIScaleAnimation>().close();
                nhanvat.GetComponents<TweenPosition>()[0].PlayForward();
            }
            else {
                // Reached once showLastText has pushed textCount to 4; this plays the second
                // TweenPosition and FloatNhanVat plays the third, so nhanvat needs three of them.
                otext.GetComponent<UIScaleAnimation>().close();
                nhanvat.GetComponents<TweenPosition>()[1].PlayForward();
            }
        }

        public void showLastText() {
            otext.GetComponent<UIScaleAnimation>().open();
            for (int i = 0; i < textArray.Length; i++)
            {
                textArray[i].SetActive(false);
            }
            // Shows textArray[3], so textArray needs four entries, and pushes textCount to 4 so
            // the next NextText takes its last branch.
            textArray[textCount].SetActive(true);
            textCount++;
            CancelInvoke("NextText");
            Invoke("NextText", 8f);
        }

        public void FloatNhanVat() {
            nhanvat.GetComponents<TweenPosition>()[2].PlayForward();
            InvokeRepeating("AnimHieuUng", 0.2f, 0.2f);
        }
        

        // Update is called once per frame
        void Update()
        {

        }
    }

}
