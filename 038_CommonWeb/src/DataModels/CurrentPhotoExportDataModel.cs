/*
 * Holds timing figures for one exported photo under camelCase JSON keys. IsPhotoSaved stays out of
 * JSON and the constructor never sets it, so it starts false.
 */
using Newtonsoft.Json;

namespace Common.Web.DataModels;

public class CurrentPhotoExportDataModel
{
    [JsonProperty("photoGuid")]
    public string PhotoGuid { get; set; }

    [JsonProperty("isComposerExists")]
    public bool IsComposerExists { get; set; }

    [JsonProperty("photoMiplProcessingTime")]
    public long PhotoMiplProcessingTime { get; set; }

    [JsonProperty("photoMiplCreateComposerTime")]
    public long PhotoMiplCreateComposerTime { get; set; }

    [JsonProperty("photoSaveTime")]
    public long PhotoSaveTime { get; set; }

    [JsonIgnore]
    public bool IsPhotoSaved { get; set; }

    public CurrentPhotoExportDataModel(string photoGuid, bool isComposerExists, long photoMiplProcessingTime, long photoMiplCreateComposerTime, long? photoSaveTime = null)
    {
        PhotoGuid = photoGuid;
        IsComposerExists = isComposerExists;
        PhotoMiplProcessingTime = photoMiplProcessingTime;
        PhotoMiplCreateComposerTime = photoMiplCreateComposerTime;

        // A null photoSaveTime leaves PhotoSaveTime at its default of 0, so a call with only four
        // arguments serializes photoSaveTime as 0.
        if (photoSaveTime.HasValue)
        {
            PhotoSaveTime = photoSaveTime.Value;
        }
    }
}
