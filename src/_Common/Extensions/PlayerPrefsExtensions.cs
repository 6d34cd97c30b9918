using UnityEngine;

namespace _Common.Extensions
{
    /// <summary>
    /// Booleans kept in PlayerPrefs as 1 or 0. An unset key reads false.
    /// </summary>
    public static class PlayerPrefsExtensions
    {
        public static bool GetBool(string key)
        {
            return PlayerPrefs.GetInt(key, 0) == 1;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }
    }
}
