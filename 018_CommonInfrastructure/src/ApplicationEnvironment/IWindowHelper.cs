/*
 * Handles raw window messages through a WndProc-style hook, saves and restores window placement,
 * and exposes an event carrying monitor settings.
 */
using System;
using Common.Infrastructure.DataModels;

namespace Common.Infrastructure.ApplicationEnvironment
{
    public interface IWindowHelper
    {
        public IntPtr WindowProc(IntPtr hwnd,
           int msg,
           IntPtr wparam,
           IntPtr lparam,
           ref bool handled);

        public void SetPlacement();

        public void GetPlacement();

        public event Action<IMonitorSettings> MonitorSettingsChanged;
    }
}
