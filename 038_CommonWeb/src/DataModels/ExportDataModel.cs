/*
 * Aggregates one export run: total time, per-stage totals summed over photos, the photo count and
 * each photo's own record.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Common.Web.DataModels;

public class ExportDataModel
{
    [JsonProperty("totalExportTime")]
    public long TotalExportTime { get; set; }

    [JsonProperty("allPhotosMiplProcessingTimeTotal")]
    public long AllPhotosMiplProcessingTimeTotal { get; set; }

    [JsonProperty("allPhotosMiplCreateComposerTimeTotal")]
    public long AllPhotosMiplCreateComposerTimeTotal { get; set; }

    [JsonProperty("allPhotosSaveTimeTotal")]
    public long AllPhotosSaveTimeTotal { get; set; }

    [JsonProperty("photosCount")]
    public int PhotosCount { get; set; }

    /// <summary>
    /// Starts as an empty list so callers can add to it without a null check; PhotosCount is a
    /// separate value and isn't derived from this list.
    /// </summary>
    [JsonProperty("exportedImages")]
    public List<CurrentPhotoExportDataModel> ExportedImages { get; set; } = [];
}
