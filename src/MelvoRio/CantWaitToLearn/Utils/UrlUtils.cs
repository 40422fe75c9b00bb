/*
 * Joins URL segments recursively with one slash between each pair: the first segment loses
 * trailing slashes or backslashes, and the joined rest loses leading ones. Example: "a/", "/b",
 * "c" gives "a" + "/" + "b/c" = "a/b/c". A null or empty input gives an empty string.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelvoRio.CantWaitToLearn.Utils
{
   public static class UrlUtils
   {
      public static string UrlCombine(params string[] paths)
      {
         return UrlCombine(paths as IEnumerable<string>);
      }

      public static string UrlCombine(IEnumerable<string> paths)
      {
         if (paths == null || paths.Count() == 0)
            return string.Empty;
         if (paths.Count() == 1)
            return paths.ElementAt(0);
         var path = paths.ElementAt(0)?.TrimEnd('/', '\\');
         string restPath = UrlCombine(paths.Skip(1))?.TrimStart('/', '\\');
         return $"{path}/{restPath}";
      } 
   }
}
