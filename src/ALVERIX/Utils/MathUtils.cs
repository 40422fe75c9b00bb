/*
 * Converts a byte count to binary megabytes; for example, 3145728 bytes gives 3.
 */
namespace ALVERIX.Utils
{
    public static class MathUtils
    {
        public static float BytesToMegabytes(this long bytes) => bytes / (1024f * 1024f);
    }
}
