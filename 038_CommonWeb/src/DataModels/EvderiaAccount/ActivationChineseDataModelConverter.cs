/*
 * A read-only Json.NET converter that builds an ActivationChineseDataModel by hand from a JObject,
 * so that "message" can be read by its token type. When "message" is an object it becomes the
 * quota model. Writing throws NotSupportedException.
 */
using System;
using Common.Web.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Common.Web.DataModels.EvderiaAccount;

/// <summary>
/// "message" holds the device quota on success and a plain text on failure; the text goes to
/// ErrorMessage.
/// </summary>
public class ActivationChineseDataModelConverter : JsonConverter
{
    public override bool CanWrite => false;

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(ActivationChineseDataModel);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        var json = JObject.Load(reader);
        var model = new ActivationChineseDataModel();

        // A missing or null status or result leaves that property at the model's default.
        if (json["status"] is { Type: not JTokenType.Null } status)
        {
            model.Status = status.ToObject<RequestInfoStatusEnum>(serializer);
        }

        if (json["result"] is { Type: not JTokenType.Null } result)
        {
            model.ResultCode = result.ToObject<ChineseKeyStatusEnum>(serializer);
        }

        var message = json["message"];
        // A message that is neither an object nor a string, such as a number, an array, null or a
        // missing key, leaves both Message and ErrorMessage unset.
        if (message?.Type == JTokenType.Object)
        {
            model.Message = message.ToObject<ChineseMessageDataModel>(serializer);
        }
        else if (message?.Type == JTokenType.String)
        {
            model.ErrorMessage = message.ToString();
        }

        return model;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }
}
