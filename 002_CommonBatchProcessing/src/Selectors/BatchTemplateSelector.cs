/*
 * Picks the WPF data template for a batch step view model by the item's exact runtime type,
 * returning one of the seven template properties, which are assigned by whoever creates the
 * selector. A null item gets no template, and a type not checked below throws
 * NotImplementedException.
 */
using Common.BatchProcessing.ViewModels;
using Common.BatchProcessing.ViewModels.Base;
using Common.Infrastructure.Logics;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Common.BatchProcessing.Selectors
{
    public class BatchTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LoadImagesTemplate { get; set; }
        public DataTemplate SettingsTemplate { get; set; }
        public DataTemplate ProcessingTemplate { get; set; }
        public DataTemplate Sydalin4ProcessingTemplate { get; set; }
        public DataTemplate BatchErrorTemplate { get; set; }
        public DataTemplate ErrorListTemplate { get; set; }
        public DataTemplate BatchFinishTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
                return null;

            // Types are compared exactly, so a class derived from one of these view models matches
            // none of the checks below and reaches the throw.
            var type = item.GetType();

            if (type == typeof(LoadImagesViewModel))
                return LoadImagesTemplate;

            if (type == typeof(SettingsViewModel))
                return SettingsTemplate;

            if (type == typeof(ProcessingViewModel))
            {
                // The same view model has two layouts, and the application ID is read again on
                // every selection to choose between them.
                return ApplicationHelper.AppInfo.ApplicationID == Common.Infrastructure.Enums.ApplicationIDEnum.ImageConverter
                    ? Sydalin4ProcessingTemplate
                    : ProcessingTemplate;
            }

            if (type == typeof(BatchErrorViewModel))
                return BatchErrorTemplate;

            if (type == typeof(ErrorListViewModel))
                return ErrorListTemplate;

            if (type == typeof(BatchFinishViewModel))
                return BatchFinishTemplate;

            throw new NotImplementedException();
        }
    }
}
