/*
 * Takes a storage size limit and a used size as doubles to report.
 */
namespace Common.Web.Cloud.Interfaces
{
    public interface ICloudSizeReporter
    {
        void RaiseStorageSizeUpdateReceived(double storageSizeLimit, double storageUsedSize);
    }
}
