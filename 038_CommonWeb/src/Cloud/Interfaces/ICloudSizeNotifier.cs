/*
 * Exposes an event that carries two double storage values to subscribers.
 */
using System;

namespace Common.Web.Cloud.Interfaces
{
    public interface ICloudSizeNotifier
    {
        event Action<double, double> StorageSizeUpdateReceived;
    }
}
