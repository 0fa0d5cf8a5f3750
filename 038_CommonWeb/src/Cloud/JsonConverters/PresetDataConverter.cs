using System.Text.Json;
using System.Text.Json.Serialization;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Cloud.DataModels;

namespace Common.Web.Cloud.JsonConverters;

/// <summary>
/// Converter for PresetDataResult: parses an object holding the <c>preset_amount</c> field.
/// Anything that is not a JSON object, or fails to deserialize, yields null.
/// </summary>
public class PresetDataConverter : JsonConverter<PresetDataResult>
{
    /// <summary>
    /// Returns null rather than throwing, so one bad value does not fail the whole response.
    /// </summary>
    public override PresetDataResult? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            // Skip consumes the whole non-object value so the reader stays aligned for the next
            // property.
            reader.Skip();
            return null;
        }

        // Buffering the object first lets a failed deserialize be caught without corrupting the
        // outer reader.
        using var document = JsonDocument.ParseValue(ref reader);

        try
        {
            // If the options hold this converter, this call may come back here.
            return JsonSerializer.Deserialize<PresetDataResult>(document.RootElement, options);
        }
        catch (Exception e)
        {
            Log.Info($"Failed to deserialize PresetDataResult: {e}");
            return null;
        }
    }

    public override void Write(Utf8JsonWriter writer, PresetDataResult value, JsonSerializerOptions options)
    {
        JsonSerializer.Serialize(writer, value, options);
    }
}
