/*
 * Case-insensitive ordinal equality: two nulls are equal, while a null and a non-null are not.
 */
using System;

namespace MelvoRio.CantWaitToLearn.Utils
{
   public static class StringUtils
   {
      public static bool IsEqualsIgnoreCase(string a, string b)
      {
         return String.Equals(a, b, StringComparison.OrdinalIgnoreCase);
      }
   }
}
