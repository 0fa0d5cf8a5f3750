using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using JsonIgnoreAttribute = System.Text.Json.Serialization.JsonIgnoreAttribute;

namespace Common.Web.Cloud.DataModels;

/// <summary>
/// Represents the saved state of a downloaded image together with its resources.
/// </summary>
public struct DownloadStateDataModel
{
    /// <summary>
    /// Gets or sets the file name of the downloaded image.
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Gets or sets the path where this image was saved locally.
    /// </summary>
    public string DestinationPath { get; set; }

    public string MiplStateVersion { get; set; }

    public string CropInfo { get; set; }

    public List<DownloadResourceDataModel> Resources { get; set; }

    /// <summary>
    /// Gets or sets a hash (or checksum) of this model.
    /// </summary>
    public string Hash { get; set; }

    /// <summary>
    /// Hash is not compared, so states that differ only in Hash are equal. Strings are compared
    /// ordinally and case-sensitively.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is DownloadStateDataModel other)
        {
            // A null Resources list equals only another null list, not an empty one. Lists are
            // compared in order by SequenceEqual, so reordered resources count as a change.
            return string.Equals(FileName, other.FileName, StringComparison.Ordinal)
                && string.Equals(DestinationPath, other.DestinationPath, StringComparison.Ordinal)
                && string.Equals(CropInfo, other.CropInfo, StringComparison.Ordinal)
                && string.Equals(MiplStateVersion, other.MiplStateVersion, StringComparison.Ordinal)
                && ((Resources == null && other.Resources == null)
                || ((Resources != null && other.Resources != null) && Resources.SequenceEqual(other.Resources)));
        }

        return false;
    }

    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(FileName, StringComparer.Ordinal);
        hashCode.Add(DestinationPath, StringComparer.Ordinal);
        hashCode.Add(MiplStateVersion, StringComparer.Ordinal);
        hashCode.Add(CropInfo, StringComparer.Ordinal);
        // A null list adds nothing, so it hashes like an empty list even though Equals tells them
        // apart. Resources are added in order, which matches the order-sensitive comparison.
        if (Resources != null)
        {
            foreach (DownloadResourceDataModel resource in Resources)
            {
                hashCode.Add(resource);
            }
        }

        return hashCode.ToHashCode();
    }

    public static bool operator ==(DownloadStateDataModel left, DownloadStateDataModel right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(DownloadStateDataModel left, DownloadStateDataModel right)
    {
        return !(left == right);
    }
}
