/*
 * Holds shared string keys and one integer as public static fields, so scripts can refer to saved
 * settings by a common name; Bomb, for example, reads SELECTED_LEVEL from PlayerPrefs.
 */
using UnityEngine;
public class Constant
{
    public static string LAST_UNLOCKED_LEVEL = "lastUnlockedLevel";
    public static string SELECTED_LEVEL = "selectedLevel";
    public static string PURCHASE_REMOVE_AD = "remove_ads";
    public static string SHOW_NOTE_COMPLETE = "complete_note";
    public static string GAME_COMPLETED = "completed";
    /// <summary>
    /// This is the only numeric entry, and none of these fields are readonly or const, so any
    /// script may reassign them at runtime.
    /// </summary>
    public static int TIME_OUT = 15;
    public static string LANGUAGE = "language";
    public static string LEVEL_VERSION = "levelVersion";
    public static string INTRO_SCENE_PLAYED = "introScenePlayed";
    public static string SECTION_ID = "sectionID";
    public static string BUY_SECTION_2 = "buySection2";
    public static string BUY_SECTION_3 = "buySection3";
    public static string BUY_SECTION_4 = "buySection4";
}
