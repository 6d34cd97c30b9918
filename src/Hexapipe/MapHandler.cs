/*
 * Loads every level of the current section as parsed JSON into the static jsonMapList. Start reads
 * LevelScript.sectionID and fetches lv{section}_1 to lv{section}_30 from loaded bundles. For any
 * level not found there, it reads the file of the same name from persistentDataPath, which
 * LevelScript.downloadLevel writes. Each text is parsed with SimpleJSON; index i holds level i +
 * 1, matching the 0-based index playLevel stores.
 */
using UnityEngine;
using System.IO;
using SimpleJSON;

namespace Hexapipe
{
    public class MapHandler : MonoBehaviour
    {
        /// <summary>
        /// Static, so it outlives this component and is replaced on each Start.
        /// </summary>
        public static JSONNode[] jsonMapList;
        private TextAsset[] section1LevelList;
        private TextAsset[] section2LevelList;
        private TextAsset[] section3LevelList;
        private TextAsset[] section4LevelList;
        private TextAsset[] currentLevelList;

        private TextAsset mytxtData;
        private string[] section1LevelListText;
        private string[] section2LevelListText;
        private string[] section3LevelListText;
        private string[] section4LevelListText;
        private string[] currentLevelListText;

        private string mytxtDataText;

        // Use this for initialization
        void Start()
        {

            int section = LevelScript.sectionID;
            // The four cases differ only in the section arrays they fill; the Text arrays receive
            // strings only through the file fallback below.
            switch (section)
            {
                case 1:
                    section1LevelList = new TextAsset[30];
                    section1LevelListText = new string[30];
                    for (int i = 0; i < 30; i++)
                    {
                        mytxtData = ResourcesToAssetBundlesBridge.LoadFromAnyLoadedBundle<TextAsset>("Level/lv" + section + "_" + (i + 1), ".txt");

                        // A null lookup leaves the slot null, which sends that level to the
                        // persistentDataPath fallback.
                        if (mytxtData != null)
                        {
                            section1LevelList[i] = mytxtData;
                        }
                    }
                    // These assign references, not copies, so the loop below fills this section's
                    // arrays directly.
                    currentLevelList = section1LevelList;
                    currentLevelListText = section1LevelListText;
                    break;

                case 2:
                    section2LevelList = new TextAsset[30];
                    section2LevelListText = new string[30];
                    for (int i = 0; i < 30; i++)
                    {

                        mytxtData = ResourcesToAssetBundlesBridge.LoadFromAnyLoadedBundle<TextAsset>("Level/lv" + section + "_" + (i + 1), ".txt");

                        if (mytxtData != null)
                        {
                            section2LevelList[i] = mytxtData;
                        }
                    }
                    currentLevelList = section2LevelList;
                    currentLevelListText = section2LevelListText;
                    break;

                case 3:
                    section3LevelList = new TextAsset[30];
                    section3LevelListText = new string[30];
                    for (int i = 0; i < 30; i++)
                    {

                        mytxtData = ResourcesToAssetBundlesBridge.LoadFromAnyLoadedBundle<TextAsset>("Level/lv" + section + "_" + (i + 1), ".txt");

                        if (mytxtData != null)
                        {
                            section3LevelList[i] = mytxtData;
                        }
                    }
                    currentLevelList = section3LevelList;
                    currentLevelListText = section3LevelListText;
                    break;

                case 4:
                    section4LevelList = new TextAsset[30];
                    section4LevelListText = new string[30];
                    for (int i = 0; i < 30; i++)
                    {

                        mytxtData = ResourcesToAssetBundlesBridge.LoadFromAnyLoadedBundle<TextAsset>("Level/lv" + section + "_" + (i + 1), ".txt");

                        if (mytxtData != null)
                        {
                            section4LevelList[i] = mytxtData;
                        }
                    }
                    currentLevelList = section4LevelList;
                    currentLevelListText = section4LevelListText;
                    break;
                default:
                    break;

            }

            // Sized from the loaded list, which is 30 long for sections 1 to 4.
            jsonMapList = new JSONNode[currentLevelList.Length];
            for (int i = 0; i < currentLevelList.Length; i++)
            {
                if (currentLevelList[i] != null)
                {
                    jsonMapList[i] = ProcessInboundData(currentLevelList[i].text);
                }
                else
                {
                    // A level whose asset was not found is read from its downloaded file.
                    currentLevelListText[i] = readTextFile(Application.persistentDataPath + "/lv" + section + "_" + (i + 1) + ".txt");
                    // The text is also kept in currentLevelListText, which points at the section's
                    // Text array.
                    jsonMapList[i] = ProcessInboundData(currentLevelListText[i]);
                }
            }
        }

        // read text file from path
        private string readTextFile(string file_path)
        {
            // A missing file makes the StreamReader constructor throw, which stops Start at that
            // level.
            StreamReader inp_stm = new StreamReader(file_path);

            string inp_ln = string.Empty;
            string combineLine = string.Empty;
            while (!inp_stm.EndOfStream)
            {
                inp_ln = inp_stm.ReadLine();
                // Lines are joined with no separator, so newlines are dropped; JSON still parses
                // unless a string value spans lines.
                combineLine += inp_ln;
            }
            inp_stm.Close();
            return combineLine;
        }

        // process json inbound data
        private JSONNode ProcessInboundData(string data)
        {
            // JSON.Parse is SimpleJSON's parser; the node is returned as is, with no check here.
            JSONNode blob = JSON.Parse(data);
            return blob;
        }

    }

}
