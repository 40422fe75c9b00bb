/*
 * String extension that deserializes JSON with Newtonsoft.Json and returns false instead of
 * throwing on null, empty or unparsable input.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace ALVERIX.Utils
{
    public static class JsonUtils
    {
        public static bool TryFromJson<T>(this string json, out T result)
        {
            if (string.IsNullOrEmpty(json))
            {
                result = default;
                return false;
            }

            try
            {
                // The JSON literal null gives true with a default result.
                result = JsonConvert.DeserializeObject<T>(json);
                return true;
            }
            catch (Exception e)
            {
                // Parse errors are logged, and the result falls back to default(T).
                Debug.LogError(e);
                result = default;
                return false;
            }
        }
    }
}
