/*
 * Pairs an export information provider with its export parameters, so a batch export can carry one
 * package per file. Both are required at construction, and either may be replaced later with
 * change notification.
 */
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.Infrastructure.Extensions;
using Common.MVVM;

namespace Common.ExportDialog.DataModels
{
    /// <summary>
    /// Container for input parameters used sa a package for export function
    /// </summary>

    public class FileExportParameters : ObservableItem
    {
        #region private

        private IExportInformationProvider _infoProvider;
        private ExportParameters _parameters;

        #endregion
       
        #region public

        public IExportInformationProvider InfoProvider
        {
            get => _infoProvider;
            // Raises PropertyChanged on every assignment, even when the value is unchanged. There
            // is no null check here, unlike the constructor.
            set
            {
                _infoProvider = value;
                RaisePropertyChanged(nameof(InfoProvider));
            }
        }

        public ExportParameters Parameters
        {
            get => _parameters;
            set
            {
                _parameters = value;
                RaisePropertyChanged(nameof(Parameters));
            }
        }

        #endregion

        #region ctor

        public FileExportParameters(IExportInformationProvider infoProvider, ExportParameters parameters)
        {
            _infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));
            _parameters = parameters.OrThrowIfNull(nameof(parameters));
        }

        #endregion
    }
}
