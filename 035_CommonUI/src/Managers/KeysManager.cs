/*
 * Abstract base for view models that get keyboard input through commands: bindings invoke
 * LastKeyDownChangedCommand and LastKeyUpChangedCommand, and subclasses handle the KeyEventArgs in
 * the two abstract methods. The constructor takes the event aggregator from the shared
 * EventContainer for subclasses to use.
 */
using Prism.Commands;
using System.Windows.Input;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Prism.Events;


namespace Common.UI.Managers
{
    public abstract class KeysManager : ObservableItem
    {
        #region Public properties if input from keyboard
        /// <summary>
        /// Set once in the constructor and left protected, so subclasses can publish or subscribe
        /// through it.
        /// </summary>
        protected IEventAggregator _eventAggregator;

        public DelegateCommand<KeyEventArgs> LastKeyDownChangedCommand
        {
            get
            {
                // Created on first read, and PropertyChanged is raised only then. Later reads
                // return the same command instance.
                if (_lastKeyDownChangedCommand == null)
                {
                    _lastKeyDownChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyDownChanged);
                    RaisePropertyChanged(nameof(LastKeyDownChangedCommand));
                }

                return _lastKeyDownChangedCommand;
            }
        }

        public DelegateCommand<KeyEventArgs> LastKeyUpChangedCommand
        {
            get
            {
                if (_lastKeyUpChangedCommand == null)
                {
                    _lastKeyUpChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyUpChanged);
                    RaisePropertyChanged(nameof(LastKeyUpChangedCommand));
                }

                return _lastKeyUpChangedCommand;
            }
        }
        #endregion
        #region Private fields

        private DelegateCommand<KeyEventArgs> _lastKeyDownChangedCommand;

        private DelegateCommand<KeyEventArgs> _lastKeyUpChangedCommand;

        #endregion
        #region Constructor and destructor
        protected KeysManager()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        #endregion
        #region Protected and private methods

        /// <summary>
        /// Receives the KeyEventArgs passed as the command parameter; a null parameter reaches this
        /// method as is.
        /// </summary>
        protected abstract void LastKeyDownChanged(KeyEventArgs args);

        protected abstract void LastKeyUpChanged(KeyEventArgs args);

        #endregion
    }
}
