/*
 * Reads HTML colour strings from JSON into Unity colours and never writes, since CanWrite is
 * false. A null or blank value yields white. A string ColorUtility cannot parse is logged as an
 * error, and the method returns whatever the failed parse left in color.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace MelvoRio.CantWaitToLearn.Utils
{
   public class StringColorConverter : JsonConverter
   {
      public override bool CanWrite => false;

      public override bool CanConvert(Type objectType)
      {
         return objectType == typeof(string);
      }

      public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
         JsonSerializer serializer)
      {
         string value = (string)reader.Value;
         Color color = Color.white;

         if (!string.IsNullOrWhiteSpace(value))
         {
            if (!ColorUtility.TryParseHtmlString(value, out color ))
            {
               Debug.LogError($"[{GetType().Name}] Invalid format for HTML Color string: '{value}'");
            }
         }

         return color;

      }

      public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
      {
         throw new NotSupportedException();
      }
   }
}
