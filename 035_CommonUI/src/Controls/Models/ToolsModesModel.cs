/*
 * Bridges Prism events to the tools view model. Navigation-to-module events are forwarded as the
 * new tool view. Editing-enabled changes flip IsPreviewLoadState and then fire
 * ImageLoadStateChanged. The Navigate methods each start navigation to one fixed module through
 * NavigationManager.
 */
using System;

using Prism.Events;

using static Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Plugin;

namespace Common.UI.Controls.Models
{
    public class ToolsModesModel
    {
        private readonly IEventAggregator _eventAggregator;

        public Action ImageLoadStateChanged;
        public Action<NavigationToViewEnum> CurrentToolModeIsChangedAction;
        public bool IsPreviewLoadState { get; private set; }
        /// <summary>
        /// Evaluated on every read, so it follows the current plugin.
        /// </summary>
        public bool IsCropVisible => !PluginHelper.Instance.IsPhotoshopPlugin();

        public ToolsModesModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            Init();
        }

        public void NavigateToCrop()
        {
            NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Crop);
        }

        public void NavigateToTransform()
        {
            NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Transform);

        }
        public void NavigateToCloneStamp()
        {
            NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.CloneStamp);
        }

        public void NavigateToErase()
        {
            NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Erase);
        }

        private void Init()
        {
            // Both subscriptions deliver on the UI thread and hold their handlers weakly
            // (keepSubscriberReferenceAlive false), so the subscriptions alone do not keep this
            // model alive.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<EditingEnabledChanged>().Subscribe(OnImageLoadStateChanged, ThreadOption.UIThread, false);
        }
        
        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            CurrentToolModeIsChangedAction?.Invoke(view);
        }

        private void OnImageLoadStateChanged(bool isEditEnabled)
        {
            // Preview state is the inverse of editing being enabled. For example,
            // EditingEnabledChanged(false) sets it to true before the callback runs.
            IsPreviewLoadState = !isEditEnabled;
            ImageLoadStateChanged?.Invoke();
        }
    }
}
