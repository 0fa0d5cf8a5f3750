/*
 * Holds one cloud image download record and gives it value equality over its id, file name, path,
 * edit timestamp and saved state, so records can be compared and hashed by content.
 */
using System;
using Newtonsoft.Json;
using JsonIgnoreAttribute = System.Text.Json.Serialization.JsonIgnoreAttribute;

namespace Common.Web.Cloud.DataModels;

/// <summary>
/// Data object that represents an image that was downloaded from the Cloud
/// </summary>
public struct DownloadImageDataModel
{
    public string CloudId { get; set; }

    public long LastEditTimestamp { get; set; }

    public string FileName { get; set; }

    public string DestinationPath { get; set; }

    /// <summary>
    /// Left out of Equals and GetHashCode, so two records that differ only in retry count compare
    /// equal.
    /// </summary>
    public int DownloadRetryCount { get; set; }

    public DownloadStateDataModel? State { get; set; }

    public override bool Equals(object obj)
    {
        if (obj is DownloadImageDataModel other)
        {
            return string.Equals(CloudId, other.CloudId)
                && string.Equals(FileName, other.FileName)
                && Equals(State, other.State)
                && string.Equals(DestinationPath, other.DestinationPath)
                && LastEditTimestamp == other.LastEditTimestamp;
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Hashes exactly the five fields Equals compares, so equal values always get equal hashes.
        return HashCode.Combine(CloudId, FileName, DestinationPath, State, LastEditTimestamp);
    }

    public static bool operator ==(DownloadImageDataModel left, DownloadImageDataModel right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(DownloadImageDataModel left, DownloadImageDataModel right)
    {
        return !(left == right);
    }
}
