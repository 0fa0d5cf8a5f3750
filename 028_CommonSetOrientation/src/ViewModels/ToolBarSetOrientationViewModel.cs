/*
 * Holds the toolbar's copy of the orientation values (horizontal and vertical shift, blend
 * distance, rotation) and the current filter name, filled from SetOrientationModel events while
 * the screen is shown. Its preview and update commands send the four values back to the model,
 * Reset asks the model to reset, and Done navigates to the Orientation module.
 * SetOrientationViewModel creates it over its own model and calls OnNavigateTo and OnNavigateFrom
 * around its own subscriptions. Both view models therefore keep separate copies of the same
 * values, which agree only as far as the model raises these events.
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.SetOrientation.Models;
using System.Windows;
using Common.Localizer.Helpers;
using Common.Core.Interfaces.Filters;

namespace Common.SetOrientation.ViewModels
{
    public class ToolBarSetOrientationViewModel : ObservableItem
    {
        /// <summary>
        /// Shared with SetOrientationViewModel and never replaced after construction.
        /// </summary>
        private readonly SetOrientationModel _setOrientationModel;
        private string _currentFilterName;
        private double _horizontalShift;
        private double _verticalShift;
        private double _rotation;
        private double _blendDistance;

        public double HorizontalShift
        {
            get { return _horizontalShift; }
            set
            {
                // Uses exact double comparison: only a different value raises a notification, so
                // setting the same value again sends nothing.
                if (_horizontalShift != value)
                {
                    _horizontalShift = value;
                    RaisePropertyChanged("HorizontalShift");
                }
            }
        }

        public double VerticalShift
        {
            get { return _verticalShift; }
            set
            {
                if (_verticalShift != value)
                {
                    _verticalShift = value;
                    RaisePropertyChanged("VerticalShift");
                }
            }
        }

        public double Rotation
        {
            get { return _rotation; }
            set
            {
                if (_rotation != value)
                {
                    _rotation = value;
                    RaisePropertyChanged("Rotation");
                }
            }
        }

        public double BlendDistance
        {
            get { return _blendDistance; }
            set
            {
                if (_blendDistance != value)
                {
                    _blendDistance = value;
                    RaisePropertyChanged("BlendDistance");
                }
            }
        }

        public string CurrentFilterName
        {
            get { return _currentFilterName; }
            set
            {
                if (_currentFilterName != value)
                {
                    _currentFilterName = value;
                    RaisePropertyChanged("CurrentFilterName");
                }
            }
        }

        #region Commands

        private Prism.Commands.DelegateCommand _setOrientationPreviewUpdatedCommand;
        public Prism.Commands.DelegateCommand SetOrientationPreviewUpdatedCommand
        {
            get
            {
                // Created lazily on first read; each command property returns the same instance
                // afterward.
                return _setOrientationPreviewUpdatedCommand ??
                       (_setOrientationPreviewUpdatedCommand = new Prism.Commands.DelegateCommand(SetOrientationPreviewUpdatedCommandExecute));
            }
        }

        private Prism.Commands.DelegateCommand _setOrientationUpdatedCommand;
        public Prism.Commands.DelegateCommand SetOrientationUpdatedCommand
        {
            get
            {
                return _setOrientationUpdatedCommand ??
                       (_setOrientationUpdatedCommand = new Prism.Commands.DelegateCommand(SetOrientationUpdatedCommandExecute));
            }
        }

        private Prism.Commands.DelegateCommand _doneCommand;
        public Prism.Commands.DelegateCommand DoneCommand
        {
            get
            {
                return _doneCommand ??
                       (_doneCommand = new Prism.Commands.DelegateCommand(DoneCommandExecute));
            }
        }

        private Prism.Commands.DelegateCommand _resetCommand;
        public Prism.Commands.DelegateCommand ResetCommand
        {
            get
            {
                return _resetCommand ??
                       (_resetCommand = new Prism.Commands.DelegateCommand(ResetCommandExecute));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each call adds one handler per event. It must be paired with OnNavigateFrom, or handlers
        /// run once per unpaired call.
        /// </summary>
        public void OnNavigateTo()
        {
            _setOrientationModel.OrientationFromCoreSet += OnOrientationFromCoreSet;
            _setOrientationModel.HorShiftFromCoreSet += OnHorShiftFromCoreSet;
            _setOrientationModel.VertShiftFromCoreSet += OnVertShiftFromCoreSet;
            _setOrientationModel.BlendFromCoreSet += OnBlendFromCoreSet;
            _setOrientationModel.RotationFromCoreSet += OnRotationFromCoreSet;
            _setOrientationModel.FilterNameChanged += OnFilterNameChanged;
        }

        public void OnNavigateFrom()
        {
            _setOrientationModel.OrientationFromCoreSet -= OnOrientationFromCoreSet;
            _setOrientationModel.HorShiftFromCoreSet -= OnHorShiftFromCoreSet;
            _setOrientationModel.VertShiftFromCoreSet -= OnVertShiftFromCoreSet;
            _setOrientationModel.BlendFromCoreSet -= OnBlendFromCoreSet;
            _setOrientationModel.RotationFromCoreSet -= OnRotationFromCoreSet;
            _setOrientationModel.FilterNameChanged -= OnFilterNameChanged;
        }

        #endregion

        public ToolBarSetOrientationViewModel(SetOrientationModel setOrientationModel)
        {
            // A null model throws here, at construction, rather than later inside a handler or
            // command.
            _setOrientationModel = setOrientationModel ?? throw new NullReferenceException();
        }

        /// <summary>
        /// Sets the four properties in turn, each raising its own notification, so listeners may
        /// see a mix of old and new values between them.
        /// </summary>
        private void OnOrientationFromCoreSet(double hShift, double vShift, double blend, double angle)
        {
            HorizontalShift = hShift;
            VerticalShift = vShift;
            BlendDistance = blend;
            Rotation = angle;
        }

        private void OnHorShiftFromCoreSet(double hShift)
        {
            HorizontalShift = hShift;
        }

        private void OnVertShiftFromCoreSet(double vShift)
        {
            VerticalShift = vShift;
        }

        private void OnBlendFromCoreSet(double blend)
        {
            BlendDistance = blend;
        }

        private void OnRotationFromCoreSet(double angle)
        {
            Rotation = angle;
        }

        private void OnFilterNameChanged(string filterName)
        {
            CurrentFilterName = filterName;
        }

        /// <summary>
        /// Sends no values before navigating, so this command does not pass unsent edits to the
        /// model.
        /// </summary>
        private void DoneCommandExecute()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Orientation);
        }

        /// <summary>
        /// Only asks the model to reset; the displayed values change only if the model then raises
        /// its FromCoreSet events.
        /// </summary>
        private void ResetCommandExecute()
        {
            _setOrientationModel.Reset();
        }

        /// <summary>
        /// Sends the current backing fields in the order shift, shift, blend, rotation. For
        /// example, shifts 10 and -4, blend 2 and rotation 45 become PreviewUpdateOrientation(10,
        /// -4, 2, 45); UpdateOrientation below uses the same order.
        /// </summary>
        private void SetOrientationPreviewUpdatedCommandExecute()
        {
            _setOrientationModel.PreviewUpdateOrientation(_horizontalShift, _verticalShift, _blendDistance, _rotation);
        }

        private void SetOrientationUpdatedCommandExecute()
        {
            _setOrientationModel.UpdateOrientation(_horizontalShift, _verticalShift, _blendDistance, _rotation);
        }
    }
}
