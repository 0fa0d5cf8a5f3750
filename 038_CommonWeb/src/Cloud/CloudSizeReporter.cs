using Common.Web.Cloud.Interfaces;

namespace Common.Web.Cloud;

/// <summary>
/// Passes each reported cloud storage size on to the notifier's subscribers.
/// </summary>
public class CloudSizeReporter : ICloudSizeReporter, ICloudSizeNotifier
{
    public event Action<double, double> StorageSizeUpdateReceived;

    public void RaiseStorageSizeUpdateReceived(double storageSizeLimit, double storageUsedSize)
    {
        StorageSizeUpdateReceived?.Invoke(storageSizeLimit, storageUsedSize);
    }
}
