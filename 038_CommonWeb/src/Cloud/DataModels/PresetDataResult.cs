using System.Text.Json;
using System.Text.Json.Serialization;

namespace Common.Web.Cloud.DataModels;

/// <summary>
/// Holder of the nested <c>preset_amount</c> object.
/// </summary>
public class PresetDataResult
{
    /// <summary>Free-form JSON object.</summary>
    [JsonPropertyName("preset_amount")]
    public JsonElement? PresetAmount { get; set; }
}
