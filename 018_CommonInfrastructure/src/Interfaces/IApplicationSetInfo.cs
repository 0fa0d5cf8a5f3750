/*
 * Receives a version string for MIPL state.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IApplicationSetInfo
    {
        void SetMiplStateVersion(string miplStateVersion);
    }
}
