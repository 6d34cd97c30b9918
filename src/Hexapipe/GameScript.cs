/*
 * Runs one play session of a hex-grid pipe puzzle. It builds a 5-column by 7-row board of tile
 * objects from the parsed map data of the static selectedLevel and LevelScript.sectionID. While
 * the level is in play, each frame rebuilds water and pollution across tiles whose colliders
 * touch, then checks whether every end tile is wet and clean. Start calls initLevel, which sets
 * the move or time limit and fills soilList, the index-aligned tile list that Update, checkWater,
 * checkWaterInDoor and the counting helpers share. Update either ends the level through
 * completeGame or, when moves or time reach zero, schedules the game-over checks. Static flags and
 * counters hold the play state, and other methods handle pausing, sound, scene changes, sharing a
 * screenshot and downloading newer level files.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System;
using System.Xml.Serialization;

namespace Hexapipe
{
    /// <summary>
    /// The tiles are added as NGUI children of this object. The AudioSource components on this
    /// object are picked by position for the click, win and game-over sounds, so their order on the
    /// object matters.
    /// </summary>
    public class GameScript : MonoBehaviour
    {
        public GameObject dialogComplete;
        public GameObject dialgoPause;
        public GameObject dialogTutorial;
        public GameObject dialogGameOver;
        public GameObject currentLevelText;
        /// <summary>
        /// Its sprite and its button's normal sprite are switched between the two sound icons by
        /// checkSoundState and changeSoundState.
        /// </summary>
        public GameObject buttonSound;
        public GameObject dialogNewFunction;
        public GameObject textDialogNewFunction;
        /// <summary>
        /// One label serves both limits: it shows "Moves: n" for a move limit and "Time: ns" for a
        /// time limit. If a level set both, Update writes the time text after the moves text, so
        /// the time text is what stays on screen.
        /// </summary>
        public UILabel lblRotateCount;
        /// <summary>
        /// Static, so the limits can be read without an instance. initLevel rewrites both on every
        /// level load, so a limit from the previous level does not carry over.
        /// </summary>
        public static bool hasRotateCount = false;
        public static bool hasTimeRequire = false;
        //danh sách các prefablist
        public GameObject[] soilPrefab;

        //danh sách khối
        private List<GameObject> soilList;
        //boolean đánh dấu hết game
        private bool isFinish = false;
        //false nếu game over
        public static bool isGameOver = false;
        /// <summary>
        /// Guards completeGame so the win sound, saved progress and dialog happen once per level,
        /// even though completeGame clears isFinish again afterwards.
        /// </summary>
        public static bool isComplete = false;
        //đếm số lượt còn lại nếu có rotate count
        public static int rotateCount;
        //xài dể đếm rotate count
        public static int rotated;
        /// <summary>
        /// Seconds left on a timed level. decreaseTime lowers it once a second and cancels itself
        /// at zero. A value of 0 from the map means the level has no time limit.
        /// </summary>
        public static int timeRequire;
        //level được chọn ở LevelScene
        public static int selectedLevel = 0;
        //mảng các background trong game
        public Texture[] bgList;

        //đếm số cây cối trong game
        private int sproutCount;
        //string so sánh khi tải cấp độ mới từ server
        private string progress;
        //dự trừ xài sau này nếu tải cấp độ từ sever
        private List<ServerLevel> needUpdateLevel = null;

        //1 xài cho thông báo sound đã bật 0 thì tắt
        private int soundOn;
        /// <summary>
        /// Recomputed each frame. Update sets it true, and any water that reaches a soilID 14 tile
        /// during the sweeps sets it false. If it is still true after the sweeps, every tile is
        /// told to stop its fan.
        /// </summary>
        private bool stopFan = true;
        // Use this for initialization
        void Start()
        {
            // These counters and the level flags are static, so they survive the scene reload that
            // replay and nextLevel use. They are reset here and in initLevel for each new play.
            rotated = 0;
            checkSoundState();
            // Incremented on every PlayScene load, replays included.
            MenuScript.gamePlayedCount++;
            //init map
            initLevel(selectedLevel);
            // Must come after initLevel, because countSprout scans soilList and the IsEnd flags
            // that initLevel sets. The number of end tiles found here stays fixed for the whole
            // level and is the target the win check compares against.
            sproutCount = countSprout();
            //level1-19 tutorial
            if ((selectedLevel == 18) && (LevelScript.sectionID == 1))
            {
                // The branches form one else-if chain keyed on section and zero-based level index,
                // so at most one tutorial or new-feature dialog opens per level. For example,
                // selectedLevel 18 in section 1 is the level shown as "1 - 19".
                openTutorial("Level1-19Tutorial");
            }
            //level 3-1 tutorial
            else if ((selectedLevel == 0) && (LevelScript.sectionID == 3))
            {
                openTutorial("Level3-1Tutorial");
            }
            //level 4-1 tutorial
            else if ((selectedLevel == 0) && (LevelScript.sectionID == 4))
            {
                openTutorial("Level4-1Tutorial");
            }
            //rotate count level1-12
            else if ((selectedLevel == 11) && (LevelScript.sectionID == 1))
            {
                // The move-limit dialog only announces the feature. Closing it through
                // closeDialogFunctionAndCountTime starts no timer, because the move limit needs
                // none.
                textDialogNewFunction.GetComponent<UILabel>().text = "You have limited rotations";
                dialogNewFunction.SetActive(true);
            }
            //time require level1-17
            else if ((selectedLevel == 16) && (LevelScript.sectionID == 1))
            {
                // For this level initLevel does not start the countdown, so time only starts
                // running once the player dismisses this dialog.
                textDialogNewFunction.GetComponent<UILabel>().text = "You have limited times";
                dialogNewFunction.SetActive(true);
            }
           
            // selectedLevel is zero-based, so section 2 with selectedLevel 4 shows "Level 2 - 5".
            currentLevelText.GetComponent<UILabel>().text = "Level " + LevelScript.sectionID + " - " + (selectedLevel + 1);

        }

        /// <summary>
        /// Closes the new-feature dialog. Only for section 1, level index 16, does it start the
        /// one-second countdown that initLevel held back, so the timer cannot run down while the
        /// player is still reading the notice.
        /// </summary>
        public void closeDialogFunctionAndCountTime()
        {
            dialogNewFunction.SetActive(false);
            //level1-17 time require
            if ((selectedLevel == 16) && (LevelScript.sectionID == 1))
            {
                InvokeRepeating("decreaseTime", 1, 1);
            }
        }
        /// <summary>
        /// Coroutine that fetches the section's level list and compares each entry's version with
        /// the one saved in PlayerPrefs. It starts one downloadLevel coroutine per changed entry.
        /// It does not wait for those downloads, so they run side by side and finish in any order.
        /// </summary>
        IEnumerator checkServerLevel()
        {
            needUpdateLevel = new List<ServerLevel>();
            WWW www = new WWW("http://levels.example/levelservice?method=getMaxpipeMap&section=" + LevelScript.sectionID);
            // Yields one frame at a time until the request finishes, so the game keeps running
            // during the download.
            while (!www.isDone)
            {
                progress = "downloaded " + (www.progress * 100).ToString() + "%...";
                yield return null;
            }
            JSONObject json = new JSONObject(www.text, -2, false, false);
            if (json.HasField("server_level"))
            {
                for (int i = 0; i < json["server_level"].Count; i++)
                {
                    // Quote characters are removed from the server version before it is compared
                    // with the saved one. An entry index with nothing saved counts as "1", so a
                    // server entry at version "1" is not downloaded on a first run.
                    if (!json["server_level"][i]["version"].ToString().Replace("\"", string.Empty).Equals(PlayerPrefs.GetString(Constant.LEVEL_VERSION + LevelScript.sectionID + "_" + i,"1")))
                    {
                        // The file name uses i+1 while the version key uses i. For example, entry
                        // 0 of section 2 is written to lv2_1.txt and its version is saved under
                        // LEVEL_VERSION + "2_0".
                        needUpdateLevel.Add(new ServerLevel(json["server_level"][i]["link"].ToString(), json["server_level"][i]["version"].ToString(), json["server_level"][i]["level"].ToString(), "lv"+LevelScript.sectionID+"_" + (i+1) + ".txt", Constant.LEVEL_VERSION+LevelScript.sectionID+"_"+i));
                    }
                }
                // Each changed entry gets its own coroutine, so one slow or failed file does not
                // hold up the others.
                foreach(ServerLevel item in needUpdateLevel)
                {
                    StartCoroutine(downloadLevel(item));
                }
            }
            // Incremented whether or not the response contained server_level, so it counts
            // completed checks rather than checks that found updates.
            LevelScript.checkLevelOnlineTime = LevelScript.checkLevelOnlineTime +1;
            Debug.Log("checkLevelOnlineTime  " + LevelScript.checkLevelOnlineTime);
        }
        /// <summary>
        /// Downloads one level file into persistentDataPath under item.fileName, replacing any file
        /// of that name. Only after the write does it save the new version, so the next check skips
        /// that entry.
        /// </summary>
        IEnumerator downloadLevel(ServerLevel item)
        {
            WWW www = new WWW(item.link);
            Debug.Log("request url "+www.url);
            while (!www.isDone)
            {
                progress = "downloaded " + (www.progress * 100).ToString() + "%...";
                yield return null;
            }
            // A failed download writes nothing and records no version, so it is retried on the
            // next check.
            if (string.IsNullOrEmpty(www.error))
            {
                string fullPath = Application.persistentDataPath + "/" + item.fileName;
                File.WriteAllBytes(fullPath, www.bytes);
                progress = "downloaded, unzipping...  "+Application.persistentDataPath + "/" + item.fileName;
                // The version is stored only after the bytes are on disk, so the saved key never
                // names a version whose file was not written.
                PlayerPrefs.SetString(item.versionkey, item.version);
                PlayerPrefs.Save();
            }
        }
        //khởi tạo cho level
        private void initLevel(int level)
        {
            // Clears the finish, complete and game-over flags first. They are static and would
            // otherwise carry a finished or lost state from the previous level into this one.
            isFinish = false;
            isComplete = false;
            isGameOver = false;
            //khởi tạo số turn được xoay cho level
            rotateCount = getTurn(level);
            // getTurn and getTime return 0 when the map has no turn or time field. The checks
            // below treat 0 as no limit.
            timeRequire = getTime(level);
			// A positive turn count enables the move limit and shows the shared label. Otherwise
			// the label is hidden here, although the time check below may show it again.
			if (rotateCount > 0)
            {
                hasRotateCount = true;
                lblRotateCount.gameObject.SetActive(true);
            }
            else
            {
                hasRotateCount = false;
				lblRotateCount.gameObject.SetActive(false);
            }
            if(timeRequire>0){
                hasTimeRequire = true;
                // The shared label is also used for the countdown, so it is shown again even when
                // the move check just hid it.
                lblRotateCount.gameObject.SetActive(true);
                //trừ time
                if((selectedLevel == 16) && (LevelScript.sectionID == 1))
                {
                    //tutorial quyết định trừ time level1-17
                }
                else
                {
                    // Calls decreaseTime after one second and then every second until it cancels
                    // itself at zero or the level is won or paused.
                    InvokeRepeating("decreaseTime", 1, 1);
                }
            }
            else
            {
                hasTimeRequire = false;
            }
            // dem counts columns 0 to 4 alongside i and wraps at 5, so it always equals i % 5. Odd
            // columns are drawn 65 units lower, which gives the staggered layout that checkWater's
            // neighbor offsets depend on.
            int dem = 0;
            // Rebuilt with exactly one entry per map index 0 to 34, so soilList[i] always matches
            // map cell i. The neighbor arithmetic in checkWater relies on that alignment.
            soilList = new List<GameObject>();
            //vẽ khối
            for (int i = 0; i < 35; i++)
            {

                //vẽ background phía trên khối
                if ((i == 31) || (i == 33))
                {
                    // Indices 31 and 33 get an inactive placeholder from soilPrefab[0] without
                    // reading map data or setting a position. The list still gets an entry at
                    // those indices, so later indices stay aligned.
                    GameObject soilItem = NGUITools.AddChild(gameObject, soilPrefab[0]);
                    soilItem.SetActive(false);
                    soilList.Add(soilItem);
                }
                else
                {
                    // The map's soilID is used directly as the index into soilPrefab, so every
                    // soilID in the map must be a valid index into that array.
                    GameObject soilItem = NGUITools.AddChild(gameObject, getSoilPrefabById(getSoilID(level, i)));
                    //xác định vị trí round hay oval
                    if (dem % 2 == 0)
                    {
                        // Example for an even column: i = 7 is column 2, row 1, so x = -230 + 115
                        // * 2 = 0 and y = 370 - 131 * 1 = 239.
                        soilItem.transform.localPosition = new Vector3(-230 + 115 * (i % 5), 370 - 131 * (i / 5), 0);
                    }
                    else
                    {
                        // Example for an odd column: i = 8 is column 3, row 1, so x = -230 + 345 =
                        // 115 and y = 239 - 65 = 174, half a tile below its even neighbors.
                        soilItem.transform.localPosition = new Vector3(-230 + 115 * (i % 5), 370 - 131 * (i / 5) - 65, 0);
                    }

                    //nếu là end=true
                    if (getSoilID(level, i) == 1)
                    {
                        //nếu là false
                        if (isEndSoil(level, i))
                        {
                            // IsEnd is only written for soilID 1 tiles. Any other tile keeps
                            // whatever IsEnd value its prefab has, and countSprout counts those
                            // too.
                            soilItem.GetComponent<Soil>().IsEnd = true;
                        }
                        else
                        {
                            soilItem.GetComponent<Soil>().IsEnd = false;

                        }
                    }

                    // Pollution and purifier IDs and their sprites are only set for soilID above
                    // 0. Hidden soilID 0 tiles keep their prefab values.
                    if(getSoilID(level,i)>0)
                    {
                        soilItem.GetComponent<Soil>().polutionID = getPolutionID(level, i);
                        soilItem.GetComponent<Soil>().purifierID = getPurifierID(level, i);

                        //sét purifier
                        switch (getPurifierID(level, i))
                        {
                            // Purifier IDs 1 to 5 each choose a sprite. Any other value, including
                            // 0, leaves the prefab's sprite in place.
                            case 1:
                                soilItem.GetComponent<Soil>().purifier.GetComponent<UISprite>().spriteName = "purifier-black";
                                break;
                            case 2:
                                soilItem.GetComponent<Soil>().purifier.GetComponent<UISprite>().spriteName = "purifier-red";
                                break;
                            case 3:
                                soilItem.GetComponent<Soil>().purifier.GetComponent<UISprite>().spriteName = "purifier-yellow";
                                break;
                            case 4:
                                soilItem.GetComponent<Soil>().purifier.GetComponent<UISprite>().spriteName = "purifier-green";
                                break;
                            case 5:
                                soilItem.GetComponent<Soil>().purifier.GetComponent<UISprite>().spriteName = "purifier-water";
                                break;
                        }
                        // Reads the map's pollution ID again to choose the pump sprite for this
                        // tile.
                        setPolutionColor(soilItem, level, i);
                    }
                    //sét nếu hasPurifier =true
                    if (soilHasPurifier(level, i))
                    {
                        // HasPurifier, HasPolution and HasWater are set for every non-placeholder
                        // tile, including soilID 0 tiles that are hidden below.
                        soilItem.GetComponent<Soil>().HasPurifier = true;
                    }
                    else
                    {
                        soilItem.GetComponent<Soil>().HasPurifier = false;
                    }
                    //sét nếu hasPolution=true
                    if (soilHasPolution(level, i))
                    {
                        soilItem.GetComponent<Soil>().HasPolution = true;
                    }
                    else
                    {
                        soilItem.GetComponent<Soil>().HasPolution = false;
                    }
                    //set rotation
                    if (getSoilRotation(level, i) != 0)
                    {
                        // Rotation is applied once at build time, in 60-degree steps. A map
                        // rotation of 0 leaves the prefab's orientation as it is.
                        setSoilRotation(getSoilRotation(level, i), soilItem);
                    }

                    //sét nếu hasWate=true
                    if (soilHasWater(level, i))
                    {
                        // Initial water only persists past the first frame for tiles that
                        // resetWater does not dry. Those tiles are the fixed starting points of
                        // the flood.
                        soilItem.GetComponent<Soil>().HasWater = true;
                    }
                    else
                    {
                        soilItem.GetComponent<Soil>().HasWater = false;
                    }
                    //bỏ qua không vẽ các ô nằm ngoài màn hình
                    if (getSoilID(level, i) == 0)
                    {
                        // soilID 0 tiles are still created, positioned and added to the list so
                        // indices stay aligned, but they are made inactive so they are not drawn.
                        soilItem.SetActive(false);
                    }
                    soilList.Add(soilItem);
                }
                dem = dem + 1;
                // Wrapping after column 4 makes each new row start again at an even, unshifted
                // column.
                if (dem == 5)
                {
                    dem = 0;
                }

            }
        }

        /// <summary>
        /// Called by InvokeRepeating once a second. It cancels itself when the count reaches 0, so
        /// the value stops at 0 instead of going negative, and Update then schedules
        /// checkGameOverTime.
        /// </summary>
        private void decreaseTime(){
            timeRequire = timeRequire - 1;
            lblRotateCount.text = "Time: " + timeRequire+"s";
            if (timeRequire == 0)
            {
                CancelInvoke("decreaseTime");
            }
        }

        /// <summary>
        /// Sets a tile's pump sprite from the map's pollution ID, using one sprite per ID from 1 to
        /// 5. Any other ID, including 0, leaves the sprite unchanged.
        /// </summary>
        public void setPolutionColor(GameObject itemObj, int level, int i)
        {
            
            switch(getPolutionID(level,i))
            {
                case 1:
                    itemObj.GetComponent<Soil>().polution.GetComponent<UISprite>().spriteName = "dirty-pump-black";
                    break;
                case 2:
                    itemObj.GetComponent<Soil>().polution.GetComponent<UISprite>().spriteName = "dirty-pump-red";
                    break;
                case 3:
                    itemObj.GetComponent<Soil>().polution.GetComponent<UISprite>().spriteName = "dirty-pump-yellow";
                    break;
                case 4:
                    itemObj.GetComponent<Soil>().polution.GetComponent<UISprite>().spriteName = "dirty-pump-green";
                    break;
                case 5:
                    itemObj.GetComponent<Soil>().polution.GetComponent<UISprite>().spriteName = "dirty-pump-green";
                    break;
            }
        }

        /// <summary>
        /// Tints every dirt sprite (the grandchildren of the tile's dirty object) to match the
        /// tile's current polutionID. Update calls it after the flood, so a tile that took
        /// pollution from a neighbor shows that color. IDs outside 1 to 4 leave the sprites as they
        /// are.
        /// </summary>
        public void setDirtyColor(GameObject itemObj)
        {
            if (itemObj.GetComponent<Soil>().dirty != null)
            {
                int polutionID = itemObj.GetComponent<Soil>().polutionID;
                switch (polutionID)
                {
                    case 1:
                        foreach (Transform item in itemObj.GetComponent<Soil>().dirty.transform)
                        {
                            foreach(Transform item2 in item)
                            {
                                item2.gameObject.GetComponent<UISprite>().spriteName = "dirty-black";
                            }
                        }
                        break;
                    case 2:
                        foreach (Transform item in itemObj.GetComponent<Soil>().dirty.transform)
                        {
                            foreach(Transform item2 in item)
                            {
                                item2.gameObject.GetComponent<UISprite>().spriteName = "dirty-red";
                            }
                        }
                        break;
                    case 3:
                        foreach (Transform item in itemObj.GetComponent<Soil>().dirty.transform)
                        {
                            foreach(Transform item2 in item)
                            {
                                item2.gameObject.GetComponent<UISprite>().spriteName = "dirty-yellow";
                            }
                        }
                        break;
                    case 4:
                        foreach (Transform item in itemObj.GetComponent<Soil>().dirty.transform)
                        {
                             foreach(Transform item2 in item)
                            {
                                item2.gameObject.GetComponent<UISprite>().spriteName = "dirty-green";
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole board state from scratch each frame instead of tracking changes:
        /// reset, flood, recolor, then check the win and the limits. A rotated tile therefore
        /// affects the flow on the next frame without any notification.
        /// </summary>
        void Update()
        {
            stopFan = true;
            //nếu đang chơi game thì update state của khối
            if (!isFinish)
            {
                //reset các khối
                for (int i = 0; i < soilList.Count; i++)
                {
                    // resetWater dries every ordinary tile, so only the tiles it skips carry water
                    // into the sweeps. Everything else must be reached again through touching
                    // colliders, which is how a pipe rotated away loses its water.
                    resetWater(i);
                    // resetDirty clears pollution that was passed along, so pollution, like water,
                    // is rebuilt from its sources each frame.
                    resetDirty(i);                
                }
                // Six rounds of a forward sweep and a backward sweep. A forward sweep can carry
                // water along a chain of rising indices in one pass, and a backward sweep along
                // falling ones. A path that switches direction needs one more round per switch,
                // and a path that needs more rounds than this stays dry for the frame.
                for (int j = 0; j < 6; j++)
                {
                    for (int i = 0; i < soilList.Count; i++)
                    {
                        checkWater(i);
                        // Runs after the tile's own spread, so once any soilID 14 tile is wet,
                        // every soilID 14 tile is wet and can spread onward in later steps of the
                        // same sweep.
                        checkWaterInDoor(i);
                    }
                    for (int i = soilList.Count -1; i > 0; i--)
                    {
                        checkWater(i);
                        checkWaterInDoor(i);
                    }
                }

                for (int i = 0; i < soilList.Count; i++)
                {
                        // Recoloring runs after all sweeps, so each tile shows the pollution it
                        // ends the frame with.
                        setDirtyColor(soilList[i]);
                    if(stopFan)
                    {
                        // Only runs when no sweep wet a soilID 14 tile this frame, and then it
                        // stops the fan on every tile.
                        soilList[i].GetComponent<Soil>().stopRotateFan();
                    }
                }
                //nếu có đủ số cây cần tưới thì cho complete
                if ((countFreshSprout() == sproutCount) && checkDirtySprout())
                {
                    // Winning needs every end tile wet and none of them carrying a polutionID in
                    // the same frame. For example, with 3 end tiles, countFreshSprout must return
                    // 3 and checkDirtySprout must return true.
                    isFinish = true;
                }
                //nếu có giới hạn số lần xoay
                if (hasRotateCount == true)
                {
                    //nếu vẫn còn số lần xoay
                    if (rotateCount > 0)
                    {
                        lblRotateCount.text = "Moves: " + rotateCount;
                    }
                    //hết số lần xoay
                    else
                    {
                        lblRotateCount.text = "Moves: " + rotateCount;
                        // The 0.1 s delay gives the board a few more frames to register a win from
                        // the last move, and checkGameOverRotate ignores the call if isFinish was
                        // set by then. The call is scheduled again on every frame while the count
                        // is zero, and the isGameOver guard lets only the first one act.
                        Invoke("checkGameOverRotate", 0.1f);
                    }
                }
                //nếu có giới hạn time
                if (hasTimeRequire == true)
                {
                    //nếu vẫn còn time
                    if (timeRequire > 0)
                    {
                        lblRotateCount.text = "Time: " + timeRequire+"s";
                    }
                    //hết time
                    else
                    {
                        //cho bước này để giữ số = 0 trên screen tránh dao động 1 xíu
                        lblRotateCount.text = "Time: " + timeRequire+"s";
                        // Same delayed check for the countdown. A win found in the meantime sets
                        // isFinish, and the check then does nothing.
                        Invoke("checkGameOverTime", 0.1f);
                    }
                }
            }
            //nếu đạt đủ số cây cần tưới thì kiểm tra complete
            else
            {
                // completeGame runs only once per level, because it sets isComplete, which stays
                // true until the next initLevel.
                if (!isComplete)
                {
                    completeGame();
                }
            }



        }

        /// <summary>
        /// Shows the game-over dialog and plays its sound at most once, because it sets isGameOver,
        /// and only while the level has not been marked finished.
        /// </summary>
        private void checkGameOverRotate()
        {
            //nếu hết số lần xoay
            if ((rotateCount == 0) && (isGameOver == false) && (isFinish == false))
            {
				lblRotateCount.text = "Moves: " + rotateCount;
                isGameOver = true;
                dialogGameOver.SetActive(true);
                playGameOverSound();
            }
        }

        /// <summary>
        /// Same guard as checkGameOverRotate, but for the countdown at zero.
        /// </summary>
        private void checkGameOverTime()
        {
            //nếu hết time
            if ((isGameOver == false) && (isFinish == false)&&(timeRequire==0))
            {
                lblRotateCount.text = "Time: " + timeRequire+"s";
                isGameOver = true;
                dialogGameOver.SetActive(true);
                playGameOverSound();
            }
        }

        /// <summary>
        /// Links all soilID 14 tiles. When tile i is one and is wet, every soilID 14 tile on the
        /// board becomes wet regardless of distance, so water can leave from any of them. The loop
        /// includes i itself.
        /// </summary>
        private void checkWaterInDoor(int i){
            //nếu là cửa, có nước lan tới
            if (soilList[i].GetComponent<Soil>().soilID == 14 && soilList[i].GetComponent<Soil>().hasWater)
            {
                for (int count = 0; count < soilList.Count; count++)
                {
                    //nếu cũng là cửa
                    if (soilList[count].GetComponent<Soil>().soilID == 14)
                    {
                        soilList[count].GetComponent<Soil>().HasWater = true;
                        //nếu bị polution thì lan tới cửa kia
                        if (soilList[i].GetComponent<Soil>().polutionID != 0)
                        {
                            // Pollution is copied only from a polluted door. A clean door does not
                            // clear the other doors' pollution in this step.
                            soilList[count].GetComponent<Soil>().PolutionID = soilList[i].GetComponent<Soil>().PolutionID;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores a tile's pollution ID directly from the map, writing through the PolutionID
        /// property rather than the field.
        /// </summary>
        public void setPolutionID(int level, int pos)
        {
            int polutionID = int.Parse(MapHandler.jsonMapList[level]["soilList"][pos]["polutionID"]);
            soilList[pos].GetComponent<Soil>().PolutionID = polutionID;
        }

        /// <summary>
        /// Map values are stored as text and parsed on every call. int.Parse throws on text that is
        /// not a whole number.
        /// </summary>
        public int getPolutionID(int level, int pos)
        {
            int polutionID = int.Parse(MapHandler.jsonMapList[level]["soilList"][pos]["polutionID"]);
            return polutionID;
        }

        public int getPurifierID(int level, int pos)
        {
            int purifierID = int.Parse(MapHandler.jsonMapList[level]["soilList"][pos]["purifierID"]);
            return purifierID;

        }

        //gọi khi complete
        void completeGame()
        {
            //complete game
            isComplete = true;
            playWinSound();
            // Marks the level as done under "level" + section + "_" + one-based level, for example
            // level2_5 for section 2, index 4. It saves at once so the mark is kept even if the
            // app closes.
            PlayerPrefs.SetInt("level" + LevelScript.sectionID + "_" + (selectedLevel + 1), 1);
            PlayerPrefs.Save();
            dialogComplete.SetActive(true);
            dialogComplete.transform.Find("level").GetComponent<UILabel>().text = LevelScript.sectionID + " - " + (selectedLevel + 1);
            // Clearing isFinish sends Update back into the flood branch on the next frame, so the
            // board keeps updating behind the dialog. isComplete stops completeGame from running
            // again.
            isFinish = false;
            // Stops the countdown, so time left on a won level stays where it was and
            // checkGameOverTime's zero test cannot pass.
            CancelInvoke("decreaseTime");
        }

        /// <summary>
        /// Level indices run from 0 to 29 in a section. From 29 it returns to the level list
        /// instead of loading index 30. Loading PlayScene again rebuilds the board through Start
        /// with the new static selectedLevel.
        /// </summary>
        public  void nextLevel()
        {
            if (selectedLevel < 29)
            {
                selectedLevel++;
                Application.LoadLevel("PlayScene");
            }
            else
            {
                Application.LoadLevel("LevelScene");
            }
        }

        /// <summary>
        /// Counts end tiles. Start calls it once to fix how many must be watered.
        /// </summary>
        private int countSprout()
        {
            int count = 0;
            for (int i = 0; i < soilList.Count; i++)
            {
                if (soilList[i].GetComponent<Soil>().IsEnd)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Counts end tiles that are wet after the current frame's flood.
        /// </summary>
        private int countFreshSprout()
        {
            int count = 0;
            for (int i = 0; i < soilList.Count; i++)
            {
                if (soilList[i].GetComponent<Soil>().IsEnd && soilList[i].GetComponent<Soil>().HasWater)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns false as soon as any end tile holds a non-zero polutionID, whether it is wet or
        /// not. Only a fully clean set of end tiles returns true.
        /// </summary>
        private bool checkDirtySprout()
        {
            for (int i = 0; i < soilList.Count; i++)
            {
                if (soilList[i].GetComponent<Soil>().IsEnd && (soilList[i].GetComponent<Soil>().polutionID != 0))
                {
                    return false;
                }
            }
            return true;
        }

        //giống check water nhưng soil ID = 0
        private void resetWater(int i)
        {
            // Dries tiles with a positive SoilID and end tiles with SoilID 0. Tiles with a
            // negative SoilID, or SoilID 0 without IsEnd, keep their water and act as the flood's
            // sources.
            if (soilList[i].GetComponent<Soil>().SoilID > 0 || (soilList[i].GetComponent<Soil>().SoilID == 0 && soilList[i].GetComponent<Soil>().IsEnd))
            {
                soilList[i].GetComponent<Soil>().HasWater = false;
            }
        }

        private void checkStopFan(int i)
        {
        }

        /// <summary>
        /// For a tile that holds pollution, a tile that is not a pollution source loses its ID, so
        /// it stays polluted only if a neighbor passes pollution on again this frame. A source
        /// keeps its ID but hides all its dirt sprites, and checkWater shows them again when water
        /// reaches it.
        /// </summary>
        private void resetDirty(int i)
        {
            if (soilList[i].GetComponent<Soil>().polutionID > 0)
            {
                if (!soilList[i].GetComponent<Soil>().hasPolution)
                {
                    soilList[i].GetComponent<Soil>().PolutionID = 0;
                }
                else if (soilList[i].GetComponent<Soil>().dirty != null)
                {
                    foreach (Transform item in soilList[i].GetComponent<Soil>().dirty.transform)
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }
        }

        private void checkFan(int i)
        {
            if(soilList[i].GetComponent<Soil>().soilID == 14)
            {
                stopFan = true;
                if(i%5 ==1 || i%5 ==3)
                {
                    if(i+6<35 && soilList[i+6].GetComponent<Soil>().hasWater)
                    {
                        for(int h=0;h<soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length;h++)
                        {
                            for(int h2=0;h2<soilList[i+6].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length;h2++)
                            {
                                if(soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[h].IsTouching(soilList[i+6].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[h2]))
                                {
                                    stopFan = false;
                                }
                            }
                        }
                    }
                    if(i+4<35)
                    {
                        
                    }
                }
                else
                {
                    if(i-6>0)
                    {
                        
                    }
                    if(i-4>0)
                    {
                        
                    }
                    if(i-5>0)
                    {
                        
                    }
                    if(i-1>0)
                    {
                        
                    }
                    if(i+1<35)
                    {
                        
                    }
                    if(i+5<35)
                    {
                        
                    }
                    
                }
                if(stopFan)
                {
                }
            }
        }
        //lan nước nếu nếu tại ô i có nước và có ô kế cận i bằng với đc xét
        private void checkWater(int i)
        {
            //nếu tại ô i có nước
            if (soilList[i].GetComponent<Soil>().HasWater)
            {
                //ô so với i là ô (1,3) thì xét 2 ô kế cận (0,1) và (1,0)
                if (i % 5 == 1 || i % 5 == 3)
                {
                    //nếu ô peek bên phải thì ô đang xét là ô hàng phía sau
                    if (i + 6 < 35 && (soilList[i + 6].GetComponent<Soil>().collisionCheck != null) && (soilList[i + 6].GetComponent<Soil>().hasWater == false))
                    {
                        //check ô peek của tụi nó bằng check collider
                        for (int l = 0; l < soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; l++)
                        {
                            // Every pair of colliders is tested: collider l of the wet tile i
                            // against collider j of the neighbor. The same indices name the dirt
                            // sprites on the touching sides, so l = 0 pairs with child "dirty1" on
                            // tile i and j = 1 with "dirty2" on the neighbor.
                            for (int j = 0; j < soilList[i + 6].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; j++)
                            {
                                //nếu peek 2 ô trùng
                                if (soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[l].IsTouching(soilList[i + 6].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[j]))
                                {
                                    //nếu ô sau có dirty
                                    if (soilList[i + 6].GetComponent<Soil>().hasPolution && soilList[i + 6].GetComponent<Soil>().dirty != null)
                                    {
                                        // A pollution source that receives water shows dirt on
                                        // every side except j, the side where the water entered.
                                        foreach (Transform item in soilList[i + 6].GetComponent<Soil>().dirty.transform)
                                        {
                                            item.gameObject.SetActive(true);
                                        }
                                        soilList[i + 6].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(false);
                                    }
                                    //nếu ô trước có dirty
                                    if (soilList[i].GetComponent<Soil>().polutionID != 0 && soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                    {
                                        // Pollution passes only when tile i is polluted and its
                                        // dirt sprite on the touching side l is visible. Water
                                        // leaving a polluted tile through a side whose dirt is
                                        // hidden carries no pollution here.
                                        soilList[i + 6].GetComponent<Soil>().PolutionID = soilList[i].GetComponent<Soil>().PolutionID;
                                    }
                                    //nếu purifier của ô nhận trùng màu với ô trước thì ko thể lan (xét còn có trường hợp 5 là bờ hồ)
                                    if ((soilList[i + 6].GetComponent<Soil>().hasPurifier
                                            && (soilList[i + 6].GetComponent<Soil>().purifierID == soilList[i].GetComponent<Soil>().polutionID))
                                            || ((soilList[i + 6].GetComponent<Soil>().purifierID == 5)
                                            && soilList[i].GetComponent<Soil>().polutionID != 0))
                                    {
                                        if (soilList[i + 6].GetComponent<Soil>().dirty != null)
                                        {
                                            foreach (Transform item in soilList[i + 6].GetComponent<Soil>().dirty.transform)
                                            {
                                                item.gameObject.SetActive(false);
                                            }
                                            // The neighbor then shows dirt only on its entry side
                                            // j. When it later passes water on through any other
                                            // side, that side's sprite is hidden, so the next tile
                                            // receives clean water.
                                            soilList[i + 6].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(true);
                                        }
                                    }
                                    //nếu ô sau có purifier trùng màu với ô trước thì nó sẽ lấy màu dirty của ô trước (mục đích xử lý ướt/khô khi ô lọc ở sau ô bẩn)
                                    if (soilList[i].GetComponent<Soil>().hasPurifier && !soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                    {
                                        // Water leaving a purifier tile through a side whose dirt
                                        // is hidden reaches the next tile with PolutionID 0. This
                                        // overrides any pollution copied above in the same
                                        // pairing.
                                        soilList[i + 6].GetComponent<Soil>().PolutionID = 0;
                                    }
                                    // Set last, so the hasWater == false test on this branch skips
                                    // the neighbor in later checkWater calls this frame. The first
                                    // wet tile to reach it in sweep order decides its pollution,
                                    // although the remaining collider pairs of this call still
                                    // run.
                                    soilList[i + 6].GetComponent<Soil>().HasWater = true;
                                    //stop fan
                                    if(soilList[i+6].GetComponent<Soil>().soilID==14)
                                    {
                                        // Water reaching a soilID 14 tile keeps the fans running
                                        // this frame.
                                        stopFan = false;
                                    }
                                }
                            }
                        }

                    }
                    //tương tự
                    if (i + 4 < 35 && (soilList[i + 4].GetComponent<Soil>().collisionCheck != null) && (soilList[i + 4].GetComponent<Soil>().hasWater == false))
                    {
                        // In odd columns, which sit 65 units lower, i+6 and i+4 are the next row's
                        // tiles to the right and to the left. For i = 8 (column 3, row 1) they are
                        // 14 (column 4, row 2) and 12 (column 2, row 2).
                        for (int l = 0; l < soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; l++)
                        {
                            for (int j = 0; j < soilList[i + 4].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; j++)
                            {
                                // Same steps as the i+6 branch, with i+4 as the receiving tile and
                                // j naming its entry-side dirt sprite.
                                if (soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[l].IsTouching(soilList[i + 4].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[j]))
                                {
                                    //nếu ô sau có dirty
                                    if (soilList[i + 4].GetComponent<Soil>().hasPolution && soilList[i + 4].GetComponent<Soil>().dirty != null)
                                    {
                                        foreach (Transform item in soilList[i + 4].GetComponent<Soil>().dirty.transform)
                                        {
                                            item.gameObject.SetActive(true);
                                        }
                                        soilList[i + 4].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(false);
                                    }
                                    //nếu ô trước có dirty
                                    if (soilList[i].GetComponent<Soil>().polutionID != 0 && soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                    {
                                        soilList[i + 4].GetComponent<Soil>().PolutionID = soilList[i].GetComponent<Soil>().PolutionID;
                                    }
                                    //nếu purifier của ô nhận trùng màu với ô trước thì ko thể lan (xét còn có trường hợp 5 là bờ hồ)
                                    if ((soilList[i + 4].GetComponent<Soil>().hasPurifier
                                            && (soilList[i + 4].GetComponent<Soil>().purifierID == soilList[i].GetComponent<Soil>().polutionID))
                                            || ((soilList[i + 4].GetComponent<Soil>().purifierID == 5)
                                            && soilList[i].GetComponent<Soil>().polutionID != 0))
                                    {
                                        if (soilList[i + 4].GetComponent<Soil>().dirty != null)
                                        {
                                            foreach (Transform item in soilList[i + 4].GetComponent<Soil>().dirty.transform)
                                            {
                                                item.gameObject.SetActive(false);
                                            }
                                            soilList[i + 4].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(true);
                                        }
                                    }
                                    //nếu ô sau có purifier trùng màu với ô trước thì nó sẽ lấy màu dirty của ô trước (mục đích xử lý ướt/khô khi ô lọc ở sau ô bẩn)
                                    if (soilList[i].GetComponent<Soil>().hasPurifier && !soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                    {
                                        soilList[i + 4].GetComponent<Soil>().PolutionID = 0;
                                    }
                                    soilList[i + 4].GetComponent<Soil>().HasWater = true;
                                    //stop fan
                                    if(soilList[i+4].GetComponent<Soil>().soilID==14)
                                    {
                                        stopFan = false;
                                    }
                                }
                            }
                        }
                    }
                }

                //ô là ô (0,2) thì xét 4 ô kế cận (-1,1) (1,1) (0,0) (0,4)
                else
                {
                    //đoạn dưới tương tự đoạn trên
                    //ô (-1,1)
                    if (i - 6 >= 0&& (soilList[i - 6].GetComponent<Soil>().collisionCheck != null) && (soilList[i - 6].GetComponent<Soil>().hasWater == false))
                    {
                        // Even columns sit higher, so their diagonal neighbors are in the previous
                        // row. For i = 7 (column 2, row 1), i-6 is 1 and i-4 is 3, the lowered
                        // column 1 and column 3 tiles of row 0.
                        for (int l = 0; l < soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; l++)
                        {
                            for (int j = 0; j < soilList[i - 6].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; j++)
                            {
                                if (soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[l].IsTouching(soilList[i - 6].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[j]))
                                {
                                    //nếu ô sau có dirty
                                    if (soilList[i - 6].GetComponent<Soil>().hasPolution && soilList[i - 6].GetComponent<Soil>().dirty != null)
                                    {
                                        foreach (Transform item in soilList[i - 6].GetComponent<Soil>().dirty.transform)
                                        {
                                            item.gameObject.SetActive(true);
                                        }
                                        soilList[i - 6].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(false);
                                    }
                                    //nếu ô trước có dirty
                                    if (soilList[i].GetComponent<Soil>().polutionID != 0 && soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                    {
                                        soilList[i - 6].GetComponent<Soil>().PolutionID = soilList[i].GetComponent<Soil>().PolutionID;
                                    }
                                    //nếu purifier của ô nhận trùng màu với ô trước thì ko thể lan (xét còn có trường hợp 5 là bờ hồ)
                                    if ((soilList[i - 6].GetComponent<Soil>().hasPurifier
                                            && (soilList[i - 6].GetComponent<Soil>().purifierID == soilList[i].GetComponent<Soil>().polutionID))
                                            || ((soilList[i - 6].GetComponent<Soil>().purifierID == 5)
                                            && soilList[i].GetComponent<Soil>().polutionID != 0))
                                    {
                                        if (soilList[i - 6].GetComponent<Soil>().dirty != null)
                                        {
                                            foreach (Transform item in soilList[i - 6].GetComponent<Soil>().dirty.transform)
                                            {
                                                item.gameObject.SetActive(false);
                                            }
                                            soilList[i - 6].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(true);
                                        }
                                    }
                                    //nếu ô sau có purifier trùng màu với ô trước thì nó sẽ lấy màu dirty của ô trước (mục đích xử lý ướt/khô khi ô lọc ở sau ô bẩn)
                                    if (soilList[i].GetComponent<Soil>().hasPurifier && !soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                    {
                                        soilList[i - 6].GetComponent<Soil>().PolutionID = 0;
                                    }
                                    //set có water
                                    soilList[i - 6].GetComponent<Soil>().HasWater = true;
                                    //stop fan
                                    if(soilList[i-6].GetComponent<Soil>().soilID==14)
                                    {
                                        stopFan = false;
                                    }
                                }
                            }
                        }
                    }
                    //ô (1,1)
                    if (i - 4 >= 0 &&(soilList[i-4].GetComponent<Soil>().collisionCheck!=null)&& (soilList[i - 4].GetComponent<Soil>().hasWater == false))
                    {
                        // Same steps for the upper-right diagonal. The bounds test stops at index
                        // 0, so tiles in row 0 never look upward.
                        for (int l = 0; l < soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; l++)
                        {
                            for (int j = 0; j < soilList[i - 4].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; j++)
                            {
                                if (soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[l].IsTouching(soilList[i - 4].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[j]))
                                {
                                    //nếu ô sau có dirty
                                    if (soilList[i - 4].GetComponent<Soil>().hasPolution && soilList[i - 4].GetComponent<Soil>().dirty != null)
                                    {
                                        foreach (Transform item in soilList[i - 4].GetComponent<Soil>().dirty.transform)
                                        {
                                            item.gameObject.SetActive(true);
                                        }
                                        soilList[i - 4].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(false);
                                    }
                                    //nếu ô trước có dirty
                                    if (soilList[i].GetComponent<Soil>().polutionID != 0 && soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                    {
                                        soilList[i - 4].GetComponent<Soil>().PolutionID = soilList[i].GetComponent<Soil>().PolutionID;
                                    }
                                    //nếu purifier của ô nhận trùng màu với ô trước thì ko thể lan (xét còn có trường hợp 5 là bờ hồ)
                                    if ((soilList[i - 4].GetComponent<Soil>().hasPurifier
                                            && (soilList[i - 4].GetComponent<Soil>().purifierID == soilList[i].GetComponent<Soil>().polutionID))
                                            || ((soilList[i - 4].GetComponent<Soil>().purifierID == 5)
                                            && soilList[i].GetComponent<Soil>().polutionID != 0))
                                    {
                                        if (soilList[i - 4].GetComponent<Soil>().dirty != null)
                                        {
                                            foreach (Transform item in soilList[i - 4].GetComponent<Soil>().dirty.transform)
                                            {
                                                item.gameObject.SetActive(false);
                                            }
                                            soilList[i - 4].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(true);
                                        }
                                    }
                                    //nếu ô sau có purifier trùng màu với ô trước thì nó sẽ lấy màu dirty của ô trước (mục đích xử lý ướt/khô khi ô lọc ở sau ô bẩn)
                                    if (soilList[i].GetComponent<Soil>().hasPurifier && !soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                    {
                                        soilList[i - 4].GetComponent<Soil>().PolutionID = 0;
                                    }
                                    //set có water
                                    soilList[i - 4].GetComponent<Soil>().HasWater = true;
                                    //stop fan
                                    if(soilList[i-4].GetComponent<Soil>().soilID==14)
                                    {
                                        stopFan = false;
                                    }
                                }
                            }
                        }
                    }
                }//ô (1,0)

                // The straight neighbors above (i-5), beside (i-1, i+1) and below (i+5) are tried
                // for every column. Index arithmetic alone can name a tile on the far edge of
                // another row, such as i-1 = 9 for i = 10, but water only passes between tiles
                // whose colliders touch.
                if (i - 5 >= 0 && (soilList[i - 5].GetComponent<Soil>().collisionCheck != null) && (soilList[i - 5].GetComponent<Soil>().hasWater == false))
                {
                    for (int l = 0; l < soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; l++)
                    {
                        for (int j = 0; j < soilList[i - 5].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; j++)
                        {
                            if (soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[l].IsTouching(soilList[i - 5].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[j]))
                            {
                                //nếu ô sau có dirty
                                if (soilList[i - 5].GetComponent<Soil>().hasPolution && soilList[i - 5].GetComponent<Soil>().dirty != null)
                                {
                                    foreach (Transform item in soilList[i - 5].GetComponent<Soil>().dirty.transform)
                                    {
                                        item.gameObject.SetActive(true);
                                    }
                                    soilList[i - 5].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(false);
                                }
                                //nếu ô trước có dirty
                                if (soilList[i].GetComponent<Soil>().polutionID != 0 && soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                {
                                    soilList[i - 5].GetComponent<Soil>().PolutionID = soilList[i].GetComponent<Soil>().PolutionID;
                                }
                                //nếu purifier của ô nhận trùng màu với ô trước thì ko thể lan (xét còn có trường hợp 5 là bờ hồ)
                                if ((soilList[i - 5].GetComponent<Soil>().hasPurifier
                                        && (soilList[i - 5].GetComponent<Soil>().purifierID == soilList[i].GetComponent<Soil>().polutionID))
                                        || ((soilList[i - 5].GetComponent<Soil>().purifierID == 5)
                                        && soilList[i].GetComponent<Soil>().polutionID != 0))
                                {
                                    if (soilList[i - 5].GetComponent<Soil>().dirty != null)
                                    {
                                        foreach (Transform item in soilList[i - 5].GetComponent<Soil>().dirty.transform)
                                        {
                                            item.gameObject.SetActive(false);
                                        }
                                        soilList[i - 5].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(true);
                                    }
                                }
                                //nếu ô sau có purifier trùng màu với ô trước thì nó sẽ lấy màu dirty của ô trước (mục đích xử lý ướt/khô khi ô lọc ở sau ô bẩn)
                                if (soilList[i].GetComponent<Soil>().hasPurifier && !soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                {
                                    soilList[i - 5].GetComponent<Soil>().PolutionID = 0;
                                }
                                //set có water
                                soilList[i - 5].GetComponent<Soil>().HasWater = true;
                                //stop fan
                                    if(soilList[i-5].GetComponent<Soil>().soilID==14)
                                    {
                                        stopFan = false;
                                    }
                            }
                        }
                    }
                }

                //ô (1,2)
                if (i - 1 >= 0 && (soilList[i - 1].GetComponent<Soil>().collisionCheck != null) && (soilList[i - 1].GetComponent<Soil>().hasWater == false))
                {
                    // Left-hand neighbor by index. Like every branch, it is skipped when that tile
                    // has no collisionCheck object or is already wet.
                    for (int l = 0; l < soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; l++)
                    {
                        for (int j = 0; j < soilList[i - 1].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; j++)
                        {
                            if (soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[l].IsTouching(soilList[i - 1].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[j]))
                            {
                                //nếu ô sau có dirty
                                if (soilList[i - 1].GetComponent<Soil>().hasPolution && soilList[i - 1].GetComponent<Soil>().dirty != null)
                                {
                                    foreach (Transform item in soilList[i - 1].GetComponent<Soil>().dirty.transform)
                                    {
                                        item.gameObject.SetActive(true);
                                    }
                                    soilList[i - 1].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(false);
                                }
                                //nếu ô trước có dirty
                                if (soilList[i].GetComponent<Soil>().polutionID != 0 && soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                {
                                    soilList[i - 1].GetComponent<Soil>().PolutionID = soilList[i].GetComponent<Soil>().PolutionID;
                                }
                                //nếu purifier của ô nhận trùng màu với ô trước thì ko thể lan (xét còn có trường hợp 5 là bờ hồ)
                                if ((soilList[i - 1].GetComponent<Soil>().hasPurifier
                                        && (soilList[i - 1].GetComponent<Soil>().purifierID == soilList[i].GetComponent<Soil>().polutionID))
                                        || ((soilList[i - 1].GetComponent<Soil>().purifierID == 5)
                                        && soilList[i].GetComponent<Soil>().polutionID != 0))
                                {
                                    if (soilList[i - 1].GetComponent<Soil>().dirty != null)
                                    {
                                        foreach (Transform item in soilList[i - 1].GetComponent<Soil>().dirty.transform)
                                        {
                                            item.gameObject.SetActive(false);
                                        }
                                        soilList[i - 1].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(true);
                                    }
                                }
                                //nếu ô sau có purifier trùng màu với ô trước thì nó sẽ lấy màu dirty của ô trước (mục đích xử lý ướt/khô khi ô lọc ở sau ô bẩn)
                                if (soilList[i].GetComponent<Soil>().hasPurifier && !soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                {
                                    soilList[i - 1].GetComponent<Soil>().PolutionID = 0;
                                }
                                //set có water
                                soilList[i - 1].GetComponent<Soil>().HasWater = true;
                                //stop fan
                                    if(soilList[i-1].GetComponent<Soil>().soilID==14)
                                    {
                                        stopFan = false;
                                    }
                            }
                        }
                    }
                }

                //ô (1,3)
                if (i + 1 < 35 && (soilList[i + 1].GetComponent<Soil>().collisionCheck != null) && (soilList[i + 1].GetComponent<Soil>().hasWater == false))
                {
                    // Right-hand neighbor by index, bounded by the 35-tile board.
                    for (int l = 0; l < soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; l++)
                    {
                        for (int j = 0; j < soilList[i + 1].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; j++)
                        {
                            if (soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[l].IsTouching(soilList[i + 1].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[j]))
                            {
                                //nếu ô sau có dirty
                                if (soilList[i + 1].GetComponent<Soil>().hasPolution && soilList[i + 1].GetComponent<Soil>().dirty != null)
                                {
                                    foreach (Transform item in soilList[i + 1].GetComponent<Soil>().dirty.transform)
                                    {
                                        item.gameObject.SetActive(true);
                                    }
                                    soilList[i + 1].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(false);
                                }
                                //nếu ô trước có dirty
                                if (soilList[i].GetComponent<Soil>().polutionID != 0 && soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                {
                                    soilList[i + 1].GetComponent<Soil>().PolutionID = soilList[i].GetComponent<Soil>().PolutionID;
                                }
                                //nếu purifier của ô nhận trùng màu với ô trước thì ko thể lan (xét còn có trường hợp 5 là bờ hồ)
                                if ((soilList[i + 1].GetComponent<Soil>().hasPurifier
                                        && (soilList[i + 1].GetComponent<Soil>().purifierID == soilList[i].GetComponent<Soil>().polutionID))
                                        || ((soilList[i + 1].GetComponent<Soil>().purifierID == 5)
                                        && soilList[i].GetComponent<Soil>().polutionID != 0))
                                {
                                    if (soilList[i + 1].GetComponent<Soil>().dirty != null)
                                    {
                                        foreach (Transform item in soilList[i + 1].GetComponent<Soil>().dirty.transform)
                                        {
                                            item.gameObject.SetActive(false);
                                        }
                                        soilList[i + 1].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(true);
                                    }
                                }
                                //nếu ô sau có purifier trùng màu với ô trước thì nó sẽ lấy màu dirty của ô trước (mục đích xử lý ướt/khô khi ô lọc ở sau ô bẩn)
                                if (soilList[i].GetComponent<Soil>().hasPurifier && !soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                {
                                    soilList[i + 1].GetComponent<Soil>().PolutionID = 0;
                                }
                                //set có water
                                soilList[i + 1].GetComponent<Soil>().HasWater = true;
                                //stop fan
                                    if(soilList[i+1].GetComponent<Soil>().soilID==14)
                                    {
                                        stopFan = false;
                                    }
                            }
                        }
                    }
                }

                //ô (0,4)
                if (i + 5 < 35 && (soilList[i + 5].GetComponent<Soil>().collisionCheck != null) && (soilList[i + 5].GetComponent<Soil>().hasWater == false))
                {
                    // Tile directly below. For i = 8 this is 13, column 3 of row 2.
                    for (int l = 0; l < soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; l++)
                    {
                        for (int j = 0; j < soilList[i + 5].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>().Length; j++)
                        {
                            if (soilList[i].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[l].IsTouching(soilList[i + 5].GetComponent<Soil>().collisionCheck.GetComponents<BoxCollider2D>()[j]))
                            {
                                //nếu ô sau có dirty
                                if (soilList[i + 5].GetComponent<Soil>().hasPolution && soilList[i + 5].GetComponent<Soil>().dirty != null)
                                {
                                    foreach (Transform item in soilList[i + 5].GetComponent<Soil>().dirty.transform)
                                    {
                                        item.gameObject.SetActive(true);
                                    }
                                    soilList[i + 5].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(false);
                                }
                                //nếu ô trước có dirty
                                if (soilList[i].GetComponent<Soil>().polutionID != 0 && soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                {
                                    soilList[i + 5].GetComponent<Soil>().PolutionID = soilList[i].GetComponent<Soil>().PolutionID;
                                }
                                //nếu purifier của ô nhận trùng màu với ô trước thì ko thể lan (xét còn có trường hợp 5 là bờ hồ)
                                if ((soilList[i + 5].GetComponent<Soil>().hasPurifier
                                        && (soilList[i + 5].GetComponent<Soil>().purifierID == soilList[i].GetComponent<Soil>().polutionID))
                                        || ((soilList[i + 5].GetComponent<Soil>().purifierID == 5)
                                        && soilList[i].GetComponent<Soil>().polutionID != 0))
                                {
                                    if (soilList[i + 5].GetComponent<Soil>().dirty != null)
                                    {
                                        foreach (Transform item in soilList[i + 5].GetComponent<Soil>().dirty.transform)
                                        {
                                            item.gameObject.SetActive(false);
                                        }
                                        soilList[i + 5].GetComponent<Soil>().dirty.transform.Find("dirty" + (j + 1)).gameObject.SetActive(true);
                                    }
                                }
                                //nếu ô sau có purifier trùng màu với ô trước thì nó sẽ lấy màu dirty của ô trước (mục đích xử lý ướt/khô khi ô lọc ở sau ô bẩn)
                                if (soilList[i].GetComponent<Soil>().hasPurifier && !soilList[i].GetComponent<Soil>().dirty.transform.Find("dirty" + (l + 1)).gameObject.activeSelf)
                                {
                                    soilList[i + 5].GetComponent<Soil>().PolutionID = 0;
                                }
                                //set có water
                                soilList[i + 5].GetComponent<Soil>().HasWater = true;
                                //stop fan
                                    if(soilList[i+5].GetComponent<Soil>().soilID==14)
                                    {
                                        stopFan = false;
                                    }
                            }
                        }
                    }
                }

            }

        }

        //lấy vị trí I dùng cho việc lan nước
        private int getI(int i)
        {
            // Row of a board index: i = 13 gives 13 / 5 = 2.
            return i / 5;
        }

        //lấy vị trí j
        private int getJ(int i)
        {
            // Column of a board index: 13 % 5 = 3, an odd column, which initLevel draws 65 units
            // lower.
            return i % 5;
        }

        //lấy prefab theo id được truyền vào, feed in prefab func which has soilPrefab
        private GameObject getSoilPrefabById(int id)
        {
            // The map's soilID is the prefab array index.
            return soilPrefab[id];
        }

        //lấy isEnd theo level
        private bool isEndSoil(int level, int i)
        {
            // Only the text "true", in any letter case, counts as true, and any other text gives
            // false. The hasWater, hasPurifier and hasPolution readers below follow the same rule.
            string soilEnds = MapHandler.jsonMapList[level]["soilList"][i]["isEnd"];
            bool soilEnd;
            if (soilEnds.Equals("true", StringComparison.InvariantCultureIgnoreCase))
            {
                soilEnd = true;
            }
            else
            {
                soilEnd = false;
            }
            return soilEnd;
        }

        //lấy has water theo level
        private bool soilHasWater(int level, int i)
        {
            string soilWaters = MapHandler.jsonMapList[level]["soilList"][i]["hasWater"];
            bool soilWater;
            if (soilWaters.Equals("true", StringComparison.InvariantCultureIgnoreCase))
            {
                soilWater = true;
            }
            else
            {
                soilWater = false;
            }
            return soilWater;
        }

        //lấy has purifier theo level
        private bool soilHasPurifier(int level, int i)
        {
            string soilPurifiers = MapHandler.jsonMapList[level]["soilList"][i]["hasPurifier"];
            bool soilPurifier;
            if (soilPurifiers.Equals("true", StringComparison.InvariantCultureIgnoreCase))
            {
                soilPurifier = true;
            }
            else
            {
                soilPurifier = false;
            }
            return soilPurifier;
        }

        //lấy has Polution theo level
        private bool soilHasPolution(int level, int i)
        {
            string soilPolutions = MapHandler.jsonMapList[level]["soilList"][i]["hasPolution"];
            bool soilPolution;
            if (soilPolutions.Equals("true", StringComparison.InvariantCultureIgnoreCase))
            {
                soilPolution = true;
            }
            else
            {
                soilPolution = false;
            }
            return soilPolution;
        }

        //lấy soil id theo level
        private int getSoilID(int level, int i)
        {
            // The value chooses the prefab, hides the tile when it is 0, decides whether IsEnd is
            // read when it is 1, and enables pollution and purifier IDs when it is above 0.
            int soilID = int.Parse(MapHandler.jsonMapList[level]["soilList"][i]["soilID"]);
            return soilID;
        }

        //lấy rotate count
        private int getTurn(int level)
        {
            // A missing turn field means no move limit. A field that is present must parse as an
            // integer.
            if (MapHandler.jsonMapList[level]["turn"] == null)
            {
                return 0;
            }
            int rCount = int.Parse(MapHandler.jsonMapList[level]["turn"]);
            return rCount;
        }

        /// <summary>
        /// A missing time field means no countdown. Otherwise the value is the starting number of
        /// seconds.
        /// </summary>
        private int getTime(int level)
        {
            if (MapHandler.jsonMapList[level]["time"] == null)
            {
                return 0;
            }
            int rTime = int.Parse(MapHandler.jsonMapList[level]["time"]);
            return rTime;
        }

        //lấy giá trị thay đổi đơn vị của object
        private int getSoilRotation(int level, int i)
        {
            // The value is a count of 60-degree steps, as setSoilRotation applies it.
            int rotation = int.Parse(MapHandler.jsonMapList[level]["soilList"][i]["rotation"]);
            return rotation;
        }

        private void setSoilRotation(int rotation, GameObject soilObj)
        {
            // A negative z rotation turns the tile clockwise as seen by the 2D camera: rotation 2
            // gives -120 degrees, and rotation 6 gives a full turn.
            soilObj.transform.Rotate(0, 0, -rotation * 60);
        }



        public void pauseGame()
        {
            // Shows the system navigation bar while the pause dialog is open, and resumeGame hides
            // it again.
            FindObjectOfType<AutoShowNavigationBar>().Show();
            dialgoPause.GetComponent<UIScaleAnimation>().open();
            if(hasTimeRequire){
                // Cancelling drops the second in progress. resumeGame restarts with a full
                // one-second delay before the next decrement.
                CancelInvoke("decreaseTime");
            }
        }

        public void resumeGame()
        {
            // Reverses pauseGame: hides the navigation bar and closes the dialog.
            FindObjectOfType<AutoShowNavigationBar>().Hide();
            dialgoPause.GetComponent<UIScaleAnimation>().close();
            if(hasTimeRequire){
                // Restarts the one-second countdown only for timed levels, and leaves timeRequire
                // at the value it had when paused.
                InvokeRepeating("decreaseTime",1,1);   
            }
        }

        public void toLevelScreen()
        {
            // Leaves the board for the level list. The static selectedLevel keeps its value across
            // the load.
            Application.LoadLevel("LevelScene");
        }

        public void replay()
        {
            // Reloading PlayScene runs Start again with the same selectedLevel, which rebuilds the
            // board and resets the limits and flags.
            Application.LoadLevel("PlayScene");
        }

        /// <summary>
        /// Opens the tutorial dialog and activates the child with the given name inside it. The
        /// name must match a child of dialogTutorial, or Find returns nothing to activate.
        /// </summary>
        public void openTutorial(string name)
        {
            dialogTutorial.GetComponent<UIScaleAnimation>().open();
            dialogTutorial.transform.Find(name).gameObject.SetActive(true);
        }

        public void toHome()
        {
            Application.LoadLevel("MenuScene");
        }

        public void closeTutorial()
        {
            // Only runs the close animation. The tutorial child opened by openTutorial stays
            // active.
            dialogTutorial.GetComponent<UIScaleAnimation>().close();
        }

        public void playClickSound()
        {
            // Index 0 of this object's AudioSource components is the click sound.
            GetComponents<AudioSource>()[0].Play();
        }
        public void playWinSound()
        {
            // Index 1 is the win sound, played from completeGame.
            GetComponents<AudioSource>()[1].Play();
        }
        public void playGameOverSound()
        {
            // Index 2 is the game-over sound, played from the move and time checks.
            GetComponents<AudioSource>()[2].Play();
        }
        public void checkSoundState()
        {
            // Reads the saved sound setting, where a missing value defaults to 1 (on). It applies
            // the setting through AudioListener.volume, which mutes or restores all audio in the
            // scene, and updates the button's sprite to match.
            soundOn = PlayerPrefs.GetInt("soundOn", 1);
            if (soundOn == 0)
            {
                AudioListener.volume = 0;
                buttonSound.GetComponent<UISprite>().spriteName = "button-sound-2";
                buttonSound.GetComponent<UIButton>().normalSprite = "button-sound-2";
            }
            else
            {
                AudioListener.volume = 1;
                buttonSound.GetComponent<UISprite>().spriteName = "buuton-sound-1";
                buttonSound.GetComponent<UIButton>().normalSprite = "buuton-sound-1";
            }
        }
        public void changeSoundState()
        {
            // Flips the saved setting: a stored 1 becomes 0 and mutes, and anything else becomes 1
            // and unmutes. After the first toggle the stored value is always 0 or 1.
            soundOn = PlayerPrefs.GetInt("soundOn", 1);
            if (soundOn == 1)
            {
                AudioListener.volume = 0;
                PlayerPrefs.SetInt("soundOn", 0);
                buttonSound.GetComponent<UISprite>().spriteName = "button-sound-2";
                buttonSound.GetComponent<UIButton>().normalSprite = "button-sound-2";
            }
            else
            {
                AudioListener.volume = 1;
                PlayerPrefs.SetInt("soundOn", 1);
                buttonSound.GetComponent<UISprite>().spriteName = "buuton-sound-1";
                buttonSound.GetComponent<UIButton>().normalSprite = "buuton-sound-1";
            }
        }

        /// <summary>
        /// Works on Android only. It captures the screen, then builds an ACTION_SEND intent that
        /// carries the image as a file URI with a PNG type plus subject and text extras. It starts
        /// the intent from the current Unity activity, so the system lets the user pick an app to
        /// share with.
        /// </summary>
        public void shareScreenShot()
        {
            // On a device a relative screenshot name is written under persistentDataPath, which is
            // why the path below is built from that folder.
            ScreenCapture.CaptureScreenshot("share.png");
            string path = Application.persistentDataPath + "/share.png";
            print("image path "+path);
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            // The URI points at the capture file through the file scheme.
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"),
                "Max Pipe Flow");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"),
                "Save the tree, save the world! https://play.google.com/store/apps/details?id=com.dorvelin.maxpipeflow  #maxpipeflow");
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            // Uses the player's current activity, because starting an intent needs an Android
            // context.
            currentActivity.Call("startActivity", intentObject);
        }
    }
}
