/*
 * View model for linear-gradient brush settings that exposes one mask-inversion action two ways.
 * The action is reachable through a bound command and, when a common command mediator is
 * registered, through the mediator's invert-linear-mask command. Both paths run the same handler,
 * which applies the inversion to the model and then reports an analytics event through the current
 * instrument.
 */
using Prism.Commands;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.LinearGradient.Models;
using Common.UI.ViewModels.BrushSettings;

namespace Common.LinearGradient.ViewModels
{
    public class LinearGradientSettingsViewModel : BaseBrushSettingsViewModel
    {
        private readonly ICurrentInstrumentStorage _instrumentStorage;
        private LinearGradientModel _gradientModel;

        private DelegateCommand _invertCommand;
        /// <summary>
        /// The command is created on first access and cached, so every binding shares one instance.
        /// </summary>
        public DelegateCommand InvertCommand => _invertCommand ?? (_invertCommand = new DelegateCommand(InvertMask));

        public LinearGradientSettingsViewModel(LinearGradientModel gradientModel, ICurrentInstrumentStorage instrumentStorage) : base(gradientModel)
        {
            _instrumentStorage = instrumentStorage;
            _gradientModel = gradientModel;
            Init();
        }

        private void Init()
        {
            ICommonCommandMediatorContainer mode;
            // If no mediator is registered, only InvertCommand can trigger inversion.
            if ((mode = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>()) != null) 
                mode.ModesCommands.InvertLinearMask.ActionExecute = InvertMask;
        }

        private void InvertMask()
        {
            // Without a model, the handler returns before any inversion or analytics event.
            if (_gradientModel == null) return;
            _gradientModel.SetMaskInvert();
            ((IAnalyticsSender)_instrumentStorage.CurrentInstrument)?.SendAnalyticsEvent(AnalyticsEventsEnum.BRUSH_MASK_INVERTED_LINEAR_GRADIENT, null);
        }
    }
}
