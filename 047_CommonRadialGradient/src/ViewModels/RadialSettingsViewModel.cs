/*
 * Exposes a mask-inversion toggle for the radial gradient tool and forwards each change to the
 * radial model. InvertCommand and the shared mediator's InvertRadialMask entry both run
 * InvertMask, which flips IsMaskInverted and sends an analytics event when a current instrument
 * exists. The property setter itself updates the model, so any assignment that changes the value,
 * including the one in OnNavigateTo, pushes the new state to the model.
 */
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.RadialGradient.Models;
using Common.UI.ViewModels.BrushSettings;
using Prism.Commands;

namespace Common.RadialGradient.ViewModels;

public class RadialSettingsViewModel : BaseBrushSettingsViewModel
{
    #region Fields

    private readonly ICurrentInstrumentStorage _instrumentStorage;
    private readonly IRadialModel _gradientModel;

    private bool _isMaskInverted;

    private static ICommonCommandMediatorContainer _mediatorContainer;

    #endregion

    #region Props

    public bool IsMaskInverted
    {
        get => _isMaskInverted;
        set
        {
            // Assigning the current value does nothing: the model is not updated and no change
            // notification is raised.
            if (_isMaskInverted != value)
            {
                _isMaskInverted = value;
                UpdateMaskInvert(value);
                RaisePropertyChanged();
            }
        }
    }

    #endregion

    #region Commands

    private DelegateCommand _invertCommand;

    public DelegateCommand InvertCommand => _invertCommand ??= new DelegateCommand(InvertMask);

    #endregion

    #region Constructor

    public RadialSettingsViewModel(IRadialModel gradientModel, ICurrentInstrumentStorage instrumentStorage) : base(gradientModel)
    {
        _instrumentStorage = instrumentStorage;
        _gradientModel = gradientModel;

        Init();
    }

    #endregion

    #region Methods

    //Command Mediator
    private void Init()
    {
        _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        if (_mediatorContainer != null)
        {
            // Each construction reassigns these handlers, so the mediator ends up invoking the
            // most recently created view model.
            _mediatorContainer.ModesCommands.InvertRadialMask.ActionExecute = InvertMask;
            _mediatorContainer.ModesCommands.InvertRadialMask.FunctionCanExecute = CanInvertMask;
        }
    }
    private bool CanInvertMask() => _gradientModel != null;

    #region Actions

    private void InvertMask()
    {
        IsMaskInverted = !IsMaskInverted;
        _instrumentStorage.CurrentInstrument?.SendAnalyticsEvent(AnalyticsEventsEnum.InvertMask, null);
    }

    public override void OnNavigateTo()
    {
        base.OnNavigateTo();

        // If the flag is already true, the setter guard skips the model update.
        IsMaskInverted = true;
    }

    #endregion

    private void UpdateMaskInvert(bool isInverted)
    {
        if (_gradientModel == null)
        {
            return;
        }

        _gradientModel.SetMaskInvert(isInverted);

        if (IsMaskVisible)
        {
            _gradientModel.StartReceiveMask();
        }
    }

    #endregion
}
