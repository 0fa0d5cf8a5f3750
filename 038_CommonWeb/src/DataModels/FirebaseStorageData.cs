/*
 * Credentials record persisted as JSON; TokenExpiry holds a timestamp string in round-trip format.
 */
namespace Common.Web.DataModels;

public record FirebaseStorageData
{
    public string Fid { get; init; }
    public string AuthToken { get; init; }
    public string RefreshToken { get; init; }
    public string TokenExpiry { get; init; }
}
