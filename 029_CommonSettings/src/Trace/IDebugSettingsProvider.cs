/*
 * Contract for loading debug settings and writing a default settings file.
 */
using Common.Settings.Trace.DataModels;

namespace Common.Settings.Trace
{
    public interface IDebugSettingsProvider
    {
        IDebugSettings GetSettings();
        void CreateDefaultSettings();
    }
}
