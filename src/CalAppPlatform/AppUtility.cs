/*
 * Parses enum names without regard to case. On failure it returns false and leaves result at the
 * default value.
 */
using System;

namespace CalAppPlatform
{
    public static class AppUtility
    {
        /// <summary>
        /// Enum.TryParse, ignoring case.
        /// </summary>
        public static bool EnumTryParse<T>(string value, out T result) where T : struct
        {
            return Enum.TryParse(value, true, out result);
        }
    }
}
