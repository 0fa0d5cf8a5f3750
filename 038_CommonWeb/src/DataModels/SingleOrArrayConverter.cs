/*
 * Reads a JSON value into T whether it arrives as one object or as an array. For an array, only
 * the first element is used. Null input, an empty array or any read failure gives null, and a
 * failure is logged. Writing always emits the value as it is, never wrapped in an array.
 */
using Common.Infrastructure.Logics.Loggers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Common.Web.DataModels;

public class SingleOrArrayConverter<T> : JsonConverter where T : class,new()
{
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(T);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null) { return null; }
        try
        {
            JToken token = JToken.Load(reader);
            // For example, [{"title":"A"},{"title":"B"}] yields an object with title A, and []
            // yields null because FirstOrDefault finds nothing.
            if (token.Type == JTokenType.Array)
            {
                var value = token.FirstOrDefault();
                return value?.ToObject<T>(serializer);
            }
            return token.ToObject<T>(serializer);
        }
        catch (Exception ex)
        {
            Log.Error("Failed to deserialize JSON to type " + ex.Message);
            return null;
        }
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        serializer.Serialize(writer, value);
    }
}
