/*
 * Turns notification calls from document, layer, filter and history code into Prism event
 * publishes. Each method looks up its event type on the one aggregator and publishes one of three
 * things: the given value, a parameters object built from the arguments, or nothing. Apart from
 * the aggregator no state is kept, and no method returns a value. A call's only effect is
 * therefore whatever the subscribers of that event do. Subscribers must tell notifications apart
 * by event type, not by payload, because some methods share a parameter class.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Events;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Prism.Events;

namespace Common.Core.Controllers
{
    /// <summary>
    /// Tells the UI about document, layer, filter and history changes by publishing the matching
    /// events.
    /// </summary>
    public class UIController : IUIController
    {
        /// <summary>
        /// Every method below publishes through this field. GetEvent returns the aggregator's
        /// single instance of each event type and creates it on first use.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The aggregator passes through OrThrowIfNull before it is stored.
        /// </summary>
        public UIController(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator.OrThrowIfNull(nameof(eventAggregator));
        }

        /// <summary>
        /// The value and the parameter kind travel together, so one subscriber can handle every
        /// develop parameter.
        /// </summary>
        public void DevelopParametersChanged(double value, DevelopParametersEnum type) =>
            _eventAggregator.GetEvent<DocumentEvents.DevelopParametersChanged>().Publish(new DevelopParametersChangedParameters(value, type));

        /// <summary>
        /// The payload is just the given file name string.
        /// </summary>
        public void HistoryCurrentStepChanged(string fileName) =>
            _eventAggregator.GetEvent<HistoryEvents.CurrentStepChanged>().Publish(fileName);

        /// <summary>
        /// The sequence is published as given and is not copied. A lazy sequence is enumerated by
        /// each subscriber that reads it.
        /// </summary>
        public void HistoryStepsChanged(IEnumerable<IHistoryStepInfo> list) =>
            _eventAggregator.GetEvent<HistoryEvents.StepsChanged>().Publish(list);

        /// <summary>
        /// Publishes the flag unchanged; subscribers receive no other data.
        /// </summary>
        public void HistoryUserChangedStep(bool canUpdate) =>
            _eventAggregator.GetEvent<HistoryEvents.UserChangedStep>().Publish(canUpdate);

        /// <summary>
        /// This event type is used directly, not through the DocumentEvents or HistoryEvents
        /// groups.
        /// </summary>
        public void ImageMappingModeChanged(ImageMappingModes mode) =>
            _eventAggregator.GetEvent<ImageMappingModeChanged>().Publish(mode);

        public void RaiseCropOperationFinished() =>
            _eventAggregator.GetEvent<DocumentEvents.CropOperationFinished>().Publish();

        /// <summary>
        /// The event published is NewDocumentCreated, so subscribers listen to that type to follow
        /// the current document.
        /// </summary>
        public void RaiseCurrentDocumentChanged(IImageDocument imageDocument) =>
            _eventAggregator.GetEvent<DocumentEvents.NewDocumentCreated>().Publish(imageDocument);

        public void RaiseCurrentFilterChanged(IFilterDTO filter) =>
            _eventAggregator.GetEvent<DocumentEvents.CurrentFilterChanged>().Publish(filter);

        public void RaiseCurrentLayerChanged(ILayer layer) =>
            _eventAggregator.GetEvent<DocumentEvents.CurrentLayerChanged>().Publish(layer);

        public void RaiseCurrentLayoutChanged(ILayout layout) =>
            _eventAggregator.GetEvent<DocumentEvents.CurrentLayoutChanged>().Publish(layout);

        public void RaiseDocumentContentChanged() =>
            _eventAggregator.GetEvent<DocumentEvents.DocumentContentChangedEvent>().Publish();

        /// <summary>
        /// The two IDs place the updated effect in its layer and filter, so subscribers can locate
        /// it without a lookup of their own.
        /// </summary>
        public void RaiseEffectUpdated(uint layerID, uint filterID, IEffectDTO updatedEffect) =>
            _eventAggregator.GetEvent<DocumentEvents.EffectUpdated>().Publish(new EffectUpdatedParameters(layerID, filterID, updatedEffect));

        public void RaiseFilterChanged(ILayer layer, IFilterDTO filter) =>
            _eventAggregator.GetEvent<DocumentEvents.FilterChanged>().Publish(new FilterChangedParameters(layer, filter));

        /// <summary>
        /// Uses the same MaskChangedParameters as RaiseLayerMaskChanged. Only the event type tells
        /// a filter mask from a layer mask.
        /// </summary>
        public void RaiseFilterMaskChanged(uint idFilter, BitmapSource imageMask) =>
            _eventAggregator.GetEvent<DocumentEvents.FilterMaskChanged>().Publish(new MaskChangedParameters(idFilter, imageMask));

        public void RaiseFilterMoved(uint layerID, uint filterID, uint movedOverFilterID) =>
            _eventAggregator.GetEvent<DocumentEvents.FilterMoved>().Publish(new FilterMovedParameters(layerID, filterID, movedOverFilterID));

        public void RaiseFilterRemoved(uint layerID, uint removedFilterID) =>
            _eventAggregator.GetEvent<DocumentEvents.FilterRemoved>().Publish(new FilterRemovedParameters(layerID, removedFilterID));

        /// <summary>
        /// Only the amount goes into the parameters object; the layer argument is not part of the
        /// payload.
        /// </summary>
        public void RaiseFiltersAmountChanged(ILayer layer, double amount) =>
            _eventAggregator.GetEvent<DocumentEvents.FiltersAmountChanged>().Publish(new FiltersAmountChangedParameters(amount));

        /// <summary>
        /// scrollToFilter is passed into the payload as given, and it is null when the caller omits
        /// it.
        /// </summary>
        public void RaiseFiltersGroupChanged(uint layerID, IFiltersGroupDTO presetData, IFilterDTO scrollToFilter = null) =>
            _eventAggregator.GetEvent<DocumentEvents.FiltersGroupChanged>().Publish(new FiltersGroupChangedParameters(layerID, presetData, scrollToFilter));

        public void RaiseFiltersInLayerChanged(ILayer layer) =>
            _eventAggregator.GetEvent<DocumentEvents.FiltersInLayerChanged>().Publish(layer);

        public void RaiseFilterUpdated(uint layerID, IFilterDTO updatedFilter) =>
            _eventAggregator.GetEvent<DocumentEvents.FilterUpdated>().Publish(new FilterUpdatedParameters(layerID, updatedFilter));

        public void RaiseFlipRotateChanged(FlipRotateInfo flipRotateInfo) =>
            _eventAggregator.GetEvent<FlipRotateEvents.FlipRotateChanged>().Publish(flipRotateInfo);

        public void RaiseFlipRotateReseted() =>
            _eventAggregator.GetEvent<FlipRotateEvents.FlipRotateReseted>().Publish();

        public void RaiseHideProgress() =>
            _eventAggregator.GetEvent<UIEvents.HideProgress>().Publish();

        public void RaiseImageLoadStateChanged(ImageLoadState state) =>
            _eventAggregator.GetEvent<DocumentEvents.ImageLoadStateChanged>().Publish(state);

        public void RaiseEditingEnabledChanged(bool state) =>
            _eventAggregator.GetEvent<DocumentEvents.EditingEnabledChanged>().Publish(state);

        /// <summary>
        /// afterLayerID tells subscribers where the new layer goes in their lists.
        /// </summary>
        public void RaiseLayerAdded(ILayer layer, uint afterLayerID) =>
            _eventAggregator.GetEvent<DocumentEvents.LayerAdded>().Publish(new LayerAddedParameters(layer, afterLayerID));

        public void RaiseLayerBlendModeChanged(ILayer layer, MiplBlendMode blendMode) =>
            _eventAggregator.GetEvent<DocumentEvents.LayerBlendModeChanged>().Publish(new LayerBlendModeChangedParameters(layer, blendMode));

        public void RaiseLayerEnabledChanged(ILayer layer) =>
            _eventAggregator.GetEvent<DocumentEvents.LayerEnabledChanged>().Publish(layer);

        /// <summary>
        /// The layer ID fills the same slot that RaiseFilterMaskChanged fills with a filter ID.
        /// </summary>
        public void RaiseLayerMaskChanged(uint idLayer, BitmapSource imageMask) =>
            _eventAggregator.GetEvent<DocumentEvents.LayerMaskChanged>().Publish(new MaskChangedParameters(idLayer, imageMask));

        /// <summary>
        /// Both IDs are published so subscribers can reorder relative to movedOverLayerID.
        /// </summary>
        public void RaiseLayerMoved(uint layerID, uint movedOverLayerID) =>
            _eventAggregator.GetEvent<DocumentEvents.LayerMoved>().Publish(new LayerMovedParameters(layerID, movedOverLayerID));

        public void RaiseLayerNameChanged(uint layerID, string name) =>
            _eventAggregator.GetEvent<DocumentEvents.LayerNameChanged>().Publish(new LayerNameChangedParameters(layerID, name));

        public void RaiseLayerOpacityChanged(ILayer layer, double opacite) =>
            _eventAggregator.GetEvent<DocumentEvents.LayerOpacityChanged>().Publish(new LayerOpacityChangedParameters(layer, opacite));

        /// <summary>
        /// Publishes only the layer ID. Subscribers must fetch the new preview themselves.
        /// </summary>
        public void RaiseLayerPreviewImageChanged(uint uid) =>
            _eventAggregator.GetEvent<DocumentEvents.LayerPreviewImageChanged>().Publish(uid);

        /// <summary>
        /// Only the ID is published, since the layer object is no longer passed in.
        /// </summary>
        public void RaiseLayerRemoved(uint removedLayerID) =>
            _eventAggregator.GetEvent<DocumentEvents.LayerRemoved>().Publish(removedLayerID);

        /// <summary>
        /// Carries a filter ID even though the event is about the brush.
        /// </summary>
        public void RaiseReinitBrush(uint filterId) =>
            _eventAggregator.GetEvent<DocumentEvents.ReinitBrush>().Publish(filterId);

        /// <summary>
        /// A new ProgressInfo is created on each call, wrapping the message with fixed flag values.
        /// </summary>
        public void RaiseShowProgress(string message) =>
            _eventAggregator.GetEvent<UIEvents.ShowProgress>().Publish(new ProgressInfo(message, true, true, false));

        public void RaiseWorkspacesListChanged() =>
            _eventAggregator.GetEvent<WorkspacesListChangedEvent>().Publish();

        /// <summary>
        /// Publishes a separate event from StopDocumentLoad, so subscribers see the start and the
        /// end of a load as two signals.
        /// </summary>
        public void StartDocumentLoad() =>
            _eventAggregator.GetEvent<DocumentEvents.DocumentLoadStarted>().Publish();

        /// <summary>
        /// Like StartDocumentLoad, this is paired with its own stop event, StopHistoryStepChange.
        /// </summary>
        public void StartHistoryStepChange() =>
            _eventAggregator.GetEvent<HistoryEvents.CurrentStepChanging>().Publish();

        public void StopDocumentLoad() =>
            _eventAggregator.GetEvent<DocumentEvents.DocumentLoadStopped>().Publish();

        /// <summary>
        /// Event with no payload, published once history loading has been reported.
        /// </summary>
        public void NotifyHistoryLoaded() =>
            _eventAggregator.GetEvent<HistoryEvents.HistoryLoaded>().Publish();

        public void StopHistoryStepChange() =>
            _eventAggregator.GetEvent<HistoryEvents.CurrentStepChangeStopped>().Publish();

        public void UpdatePresetsPreview() =>
            _eventAggregator.GetEvent<DocumentEvents.PresetsPreviewUpdated>().Publish();

        /// <summary>
        /// Has its own finish event, RaiseRenderFinished, and neither carries data.
        /// </summary>
        public void RaiseRenderStarted() =>
            _eventAggregator.GetEvent<DocumentEvents.RenderStarted>().Publish();

        public void RaiseRenderFinished() =>
            _eventAggregator.GetEvent<DocumentEvents.RenderFinished>().Publish();

        /// <summary>
        /// Last of the payload-free notifications. Subscribers get no details of the new group.
        /// </summary>
        public void LoadNewGroupPreset() =>
            _eventAggregator.GetEvent<DocumentEvents.LoadNewGroup>().Publish();
    }
}
