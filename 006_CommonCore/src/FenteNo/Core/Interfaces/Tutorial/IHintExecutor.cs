/*
 * Declares navigation calls that take the user to a filter, an instrument view, export, templates,
 * edits or adding a layer, along with notifications for user steps such as selecting a suggested
 * template or a layer, applying a gen erase, finishing export, or changing the instrument or
 * brush. Events such as LayerSelected, GenEraseApplied, HookExport, HookBrush and HookMode sit
 * beside those methods for listeners to subscribe to.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;
using System;

namespace FenteNo.Core.Interfaces.Tutorial
{
    public interface IHintExecutor
    {
        public event Action DevelopCreated;
        public event Action HookExport;
        public event Action HookBrush;
        public event Action<FilterType> HookMode;
        public event Action<string> SuggestedTemplateSelected;
        public event Action LayerSelected;
        public event Action GenEraseApplied;
        void NavigateToFilter( FilterType filterType );
        void NavigateToInstrument( NavigationToViewEnum viewMode );
        void NavigateToExport();
        void NavigateToTemplate();
        void NavigateToEdits();
        void NavigateToAddLayer();
        /// <summary>
        /// Takes a filter type together with a user action; UnHookUserChange below takes the same
        /// pair of arguments.
        /// </summary>
        void HookUserChange( FilterType filterType, IUserAction userAction );
        void UnHookUserChange( FilterType filterType, IUserAction userAction );
        void UserSelectSuggestedTemplate( string templateName );
        void UserSelectLayer();
        void UserApplyGenErase();
        void ExportFinished();
        void InstrumentChanged(FilterType filterType);
        void BrushChanged();
    }
}
