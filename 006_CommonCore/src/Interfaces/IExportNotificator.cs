/*
 * Declares an export-started event and a method that raises it on demand.
 */
using System;
namespace Common.Core.Interfaces {
    public interface IExportNotificator {
        event Action ExportStarted;
        void RaiseExportStarted ();
    }
}
