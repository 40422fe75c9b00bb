using System.Collections;
using System.Linq;


namespace ALVERIX.Utils
{
    public static class LinqUtils
    {
        /// <summary>
        /// Extended LINQ method allowing to select element from collection by its actual type.
        /// </summary>
        public static TResult FirstOfType<TResult>(this IEnumerable source)
        {
            return source.OfType<TResult>().FirstOrDefault();
        }
    }
}
