/*
 * Stores named flags in PlayerPrefs as 1 or 0, keyed by the enum member's name.
 */
using UnityEngine;

namespace MelvoRio.CantWaitToLearn.Utils
{
   public enum PlayerPrefBools
   {
      QueueCleanUnusedContentAtStartup
   }

   public static class PlayerPrefsUtils
   {
      public static void SetBool(PlayerPrefBools key, bool value)
      {
         PlayerPrefs.SetInt(key.ToString(), value ? 1 : 0);
      }
   }
}
