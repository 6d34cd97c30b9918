/*
 * Runs the level-select screen for one section. Start reads the stored section ID, picks the
 * background and builds 30 level buttons whose lock state comes from per-level PlayerPrefs
 * entries; a click loads PlayScene with that level's 0-based index. The static sectionID survives
 * scene loads and is what MapHandler.Start reads. nextSection and changeSection move to the next
 * bought section. checkServerLevel and downloadLevel fetch newer level files into
 * persistentDataPath, where MapHandler looks for levels missing from its bundles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Hexapipe
{

    public class LevelScript : MonoBehaviour
    {
        /// <summary>
        /// Only the section 2 constant is read here: unlocking button index LEVELS_TO_UNLOCK_S2 - 1
        /// marks section 2 as bought.
        /// </summary>
        public static int LEVELS_TO_UNLOCK_S2 = 30;
        public static int LEVELS_TO_UNLOCK_S3 = 30;
        public static int LEVELS_TO_UNLOCK_S4 = 30;

        public UIGrid levelGrid;
        public GameObject[] levelButtonPrefabs;
        // level menus
        public static int sectionID;
        public UITexture sectionBg;
        public Texture[] bgList;
        public GameObject changeScene;
        public GameObject showScene;
        /// <summary>
        /// Counts finished checkServerLevel runs, whether or not the reply held level data.
        /// </summary>
        public static int checkLevelOnlineTime = 0;
        // Use this for initialization
        void Start()
        {
            sectionID = PlayerPrefs.GetInt(Constant.SECTION_ID, 1);
            // Sections 1 to 5 map to bgList[0..4], so bgList needs five entries; any other value
            // keeps whatever texture sectionBg already has.
            switch (sectionID)
            {
                case 1:
                    sectionBg.mainTexture = bgList[0];
                    break;
                case 2:
                    sectionBg.mainTexture = bgList[1];
                    break;
                case 3:
                    sectionBg.mainTexture = bgList[2];
                    break;
                case 4:
                    sectionBg.mainTexture = bgList[3];
                    break;
                case 5:
                    sectionBg.mainTexture = bgList[4];
                    break;
                default:

                    break;
            }

            initLevelButtons(sectionID);
            if (PlayerPrefs.GetInt("remove_ads", 0) == 0)
            {
            }
        }

        /// <summary>
        /// Shared by both coroutines, so it holds whichever request updated it last.
        /// </summary>
        string progress;
        List<ServerLevel> needUpdateLevel;

        /// <summary>
        /// Polls the request once per frame. For each server_level entry i, it compares the
        /// version, with quotes stripped, against the one stored under LEVEL_VERSION + section +
        /// "_" + i, which defaults to "1". Each mismatch is queued and downloaded in its own
        /// coroutine, so the downloads run concurrently. Example: for section 2, entry 0 uses key
        /// suffix 2_0 but file lv2_1.txt, because file names are 1-based.
        /// </summary>
        IEnumerator checkServerLevel()
        {
            needUpdateLevel = new List<ServerLevel>();
            WWW www = new WWW("http://www.levels.example/services?method=getSaveFishMap&section=" + sectionID);

            Debug.Log("request url " + www.url);
            while (!www.isDone)
            {
                progress = "downloaded " + (www.progress * 100).ToString() + "%...";
                yield return null;
            }

            // parse json
            JSONObject json = new JSONObject(www.text);
            if (json.HasField("server_level"))
            {
                for (int i = 0; i < json["server_level"].Count; i++)
                {
                    if (!json["server_level"][i]["version"].ToString().Replace("\"", string.Empty).Equals(PlayerPrefs.GetString(Constant.LEVEL_VERSION + sectionID + "_" + i, "1")))
                    {
                        ServerLevel item = new ServerLevel(json["server_level"][i]["link"].ToString(), json["server_level"][i]["version"].ToString(), json["server_level"][i]["level"].ToString(), "lv" + sectionID + "_" + (i + 1) + ".txt", Constant.LEVEL_VERSION + sectionID + "_" + i);
                        needUpdateLevel.Add(item);
                    }
                }
                Debug.Log("needUpdateLevel  " + needUpdateLevel.Count);
                foreach (ServerLevel item in needUpdateLevel)
                {
                    StartCoroutine(downloadLevel(item));
                }
            }
            checkLevelOnlineTime++;
        }


        /// <summary>
        /// Writes the downloaded bytes to persistentDataPath, then records the new version so the
        /// file is not fetched again. A failed download is fetched again on the next check.
        /// </summary>
        IEnumerator downloadLevel(ServerLevel item)
        {
            WWW www = new WWW(item.link);

            while (!www.isDone)
            {
                progress = "downloaded " + (www.progress * 100).ToString() + "%...";
                yield return null;
            }
            // Content available after request is complete; a failed download writes nothing and
            // records no version.
            if (string.IsNullOrEmpty(www.error))
            {
                // This lv{section}_{n}.txt name is the one MapHandler.Start reads when a level is
                // missing from its bundles.
                string fullPath = Application.persistentDataPath + "/" + item.fileName;
                File.WriteAllBytes(fullPath, www.bytes);
                progress = "downloaded, unzipping...  " + Application.persistentDataPath + "/" + item.fileName;

                // The version is stored only after the file write, so a write that throws leaves
                // the level to be fetched on the next check.
                PlayerPrefs.SetString(item.versionkey, item.version);
                PlayerPrefs.Save();
            }
        }

        // load level progress, init level buttons
        void initLevelButtons(int section)
        {

            // Always builds 30 buttons; the stored value level{section}_{i} is 0 for locked and
            // anything else for unlocked.
            for (int i = 0; i < 30; i++)
            {
                int level = PlayerPrefs.GetInt("level" + section + "_" + i, 0);
                // Random.Range with int arguments excludes the upper bound, so one of
                // levelButtonPrefabs[0..4] is picked; the array needs five prefabs.
                int rand = Random.Range(0, 5);
                GameObject levelButton = NGUITools.AddChild(levelGrid.gameObject, levelButtonPrefabs[rand]);
                levelButton.transform.Find("number").GetComponent<UILabel>().text = string.Empty + (i + 1);
                UIButton button = levelButton.GetComponent<UIButton>();
                // playLevel is bound by name with the 0-based index i as its argument, while the
                // label shows i + 1.
                EventDelegate d = new EventDelegate(this, "playLevel");
                d.parameters[0].value = i;
                EventDelegate.Set(button.onClick, d);

                if (level == 0)
                {//disable
                    levelButton.transform.Find("disable").gameObject.SetActive(true);
                    // The first level is never locked: its overlay is hidden and its collider
                    // stays enabled.
                    if (i == 0)
                    {//level 0 always unlock
                        levelButton.transform.Find("disable").gameObject.SetActive(false);
                    }
                    else
                    {
                        levelButton.transform.GetComponent<BoxCollider>().enabled = false;
                    }
                }
                else
                {//enable
                    levelButton.transform.Find("disable").gameObject.SetActive(false);
                    // With the constant at 30, this fires when the 30th button is unlocked, in
                    // whichever section is shown, and marks section 2 as bought.
                    if (i == LEVELS_TO_UNLOCK_S2 - 1)
                    {
                        PlayerPrefs.SetInt(Constant.BUY_SECTION_2, 1);
                        PlayerPrefs.Save();
                    }
                }
                levelGrid.AddChild(levelButton.transform);
                levelButton.transform.localScale = new Vector3(1, 1, 1);
                levelGrid.Reposition();
            }
        }


        // load level script with selected level
        void playLevel(int level)
        {
            playClickSound();
            // Stores the 0-based index; MapHandler's jsonMapList uses the same indexing.
            GameScript.selectedLevel = level;
            Application.LoadLevel("PlayScene");
        }

        public void backToSection()
        {
            Application.LoadLevel("SectionScene");
        }

        public void goToHome()
        {
            Application.LoadLevel("MenuScene");
        }

        public void nextSection()
        {
            // Moves to the next section whose BUY flag is set, skipping ones not bought; if none
            // is set, it returns without activating changeScene. Example: at section 1 with only
            // BUY_SECTION_3 set, sectionID becomes 3. Only the in-memory value changes.
            if (sectionID < 4)
            {
                if (sectionID == 1)
                {
                    if (PlayerPrefs.GetInt(Constant.BUY_SECTION_2, 0) == 1)
                    {
                        sectionID++;
                    }
                    else if (PlayerPrefs.GetInt(Constant.BUY_SECTION_3, 0) == 1)
                    {
                        sectionID = 3;
                    }
                    else if (PlayerPrefs.GetInt(Constant.BUY_SECTION_4, 0) == 1)
                    {
                        sectionID = 4;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (sectionID == 2)
                {
                    if (PlayerPrefs.GetInt(Constant.BUY_SECTION_3, 0) == 1)
                    {
                        sectionID++;
                    }
                    else if (PlayerPrefs.GetInt(Constant.BUY_SECTION_4, 0) == 1)
                    {
                        sectionID = 4;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (sectionID == 3)
                {
                    if (PlayerPrefs.GetInt(Constant.BUY_SECTION_4, 0) == 1)
                    {
                        sectionID++;
                    }
                    else
                    {
                        return;
                    }
                }

                changeScene.SetActive(true);
            }
        }

        public void changeSection()
        {
            // Writes the section chosen by nextSection to PlayerPrefs before reloading, because
            // Start reads it back from there.
            setSectionID(sectionID);
            Application.LoadLevel("LevelScene");
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void disableShowScene()
        {
            showScene.SetActive(false);
        }

        public static void setSectionID(int id)
        {
            sectionID = id;
            PlayerPrefs.SetInt(Constant.SECTION_ID, sectionID);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reads PlayerPrefs rather than the static field, so it can lag behind a change that
        /// nextSection has not yet saved.
        /// </summary>
        public static int getSectionID()
        {
            return PlayerPrefs.GetInt(Constant.SECTION_ID, 1);
        }

        public void playClickSound()
        {
            this.GetComponent<AudioSource>().Play();
        }
    }
}
