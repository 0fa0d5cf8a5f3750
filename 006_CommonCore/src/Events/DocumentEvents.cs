/*
 * Declares the Prism events that modules use to announce changes to the open image document:
 * layers, filters, masks, presets, loading, saving and rendering. Each nested class is an empty
 * PubSubEvent subclass that acts as a key for the event aggregator, so publishers and subscribers
 * meet by type alone. The generic argument is the payload; a class without one carries no data and
 * only signals that something happened. Two events with the same payload type are still separate
 * channels, so a subscriber to one never sees the other.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Prism.Events;

namespace Common.Core.Events
{
    public static class DocumentEvents
    {
        #region Public types

        /// <summary>
        /// Событие: Создан новый документ
        /// </summary>
        public class NewDocumentCreated : PubSubEvent<IImageDocument>
        {
        }

        /// <summary>
        /// RenderStarted and RenderFinished carry no payload, so a subscriber that needs the
        /// document must get it elsewhere.
        /// </summary>
        public class RenderStarted : PubSubEvent
        {
        }

        public class LoadNewGroup : PubSubEvent
        {
        }

        public class RenderFinished : PubSubEvent
        {
        }

        public class CurrentLayerChanged : PubSubEvent<ILayer>
        {
        }

        public class CurrentLayoutChanged : PubSubEvent<ILayout>
        {
        }

        public class CurrentFilterChanged : PubSubEvent<IFilterDTO>
        {
        }

        public class LayerAdded : PubSubEvent<LayerAddedParameters>
        {
        }

        public class FiltersInLayerChanged : PubSubEvent<ILayer>
        {
        }

        /// <summary>
        /// Only a uint travels with this event, so subscribers cannot inspect the removed layer
        /// through it.
        /// </summary>
        public class LayerRemoved : PubSubEvent<uint>
        {
        }

        public class LayerMoved : PubSubEvent<LayerMovedParameters>
        {
        }

        public class LayerEnabledChanged : PubSubEvent<ILayer>
        {
        }

        public class FiltersAmountChanged : PubSubEvent<FiltersAmountChangedParameters>
        {
        }

        public class LayerOpacityChanged : PubSubEvent<LayerOpacityChangedParameters>
        {
        }

        public class LayerBlendModeChanged : PubSubEvent<LayerBlendModeChangedParameters>
        {
        }

        /// <summary>
        /// Shares MaskChangedParameters with FilterMaskChanged; the event type, not the payload,
        /// tells layer masks from filter masks.
        /// </summary>
        public class LayerMaskChanged : PubSubEvent<MaskChangedParameters>
        {
        }

        /// <summary>
        /// Carries only a uint rather than the preview image itself.
        /// </summary>
        public class LayerPreviewImageChanged : PubSubEvent<uint>
        {
        }

        public class FilterAdded : PubSubEvent<FilterAddedParameters>
        {
        }

        public class FilterRemoved : PubSubEvent<FilterRemovedParameters>
        {
        }

        public class FilterUpdated : PubSubEvent<FilterUpdatedParameters>
        {
        }

        public class EffectUpdated : PubSubEvent<EffectUpdatedParameters>
        {
        }

        public class FilterChanged : PubSubEvent<FilterChangedParameters>
        {
        }

        /// <summary>
        /// Unlike FilterChanged, this carries no parameters, so subscribers cannot tell which
        /// filter changed.
        /// </summary>
        public class FilterValueChanged : PubSubEvent
        {
        }

        public class FilterMoved : PubSubEvent<FilterMovedParameters>
        {
        }

        public class FilterMaskChanged : PubSubEvent<MaskChangedParameters>
        {
        }

        public class FiltersGroupChanged : PubSubEvent<FiltersGroupChangedParameters>
        {
        }

        public class PresetsPreviewUpdated : PubSubEvent
        {
            // Оповещение всем модулям, что превьюшки на пресеты обновились
        }
        
        public class PresetAdded : PubSubEvent<PresetAddedParamters>
        {
        }


        public class DocumentContentChangedEvent : PubSubEvent
        {

        }

        public class ReinitBrush : PubSubEvent<uint>
        {

        }
       
        public class DodgeBurnLayerFilterChanged : PubSubEvent<DodgeBurnLayerFilterChangedParameters>
        {
        }
		
        /// <summary>
        /// Uses the same payload as FilterChanged but is a distinct event, so FilterChanged
        /// subscribers do not receive it; AugmentedSkyFilterChanged works the same way.
        /// </summary>
        public class SunLightRaysFilterChanged : PubSubEvent<FilterChangedParameters>
        { 
        }
		
		public class AugmentedSkyFilterChanged : PubSubEvent<FilterChangedParameters>
        {
        }
		
        public class SetOrientationModeChanged : PubSubEvent<SetOrientationModeChangedParameters>
        {
        }

        public class PlaceCenterModeChanged : PubSubEvent<PlaceCenterModeChangedParameters>
        {
        }

        /// <summary>
        /// Separate from CurrentFilterChanged, though both carry an IFilterDTO.
        /// </summary>
        public class PickerFilterChanged : PubSubEvent<IFilterDTO>
        {
        }

        public class ShowMask : PubSubEvent<bool>
        {
        }
        public class DevelopParametersChanged : PubSubEvent<DevelopParametersChangedParameters>
        {
        }
        public class ImageLoadStateChanged : PubSubEvent<ImageLoadState>
        {
        }

        public class LayerNameChanged : PubSubEvent<LayerNameChangedParameters>
        {
        }

		public class DocumentUnloaded : PubSubEvent
		{
		}

		/// <summary>
		/// The save command could not write the document, which keeps its unsaved changes.
		/// </summary>
		public class DocumentSaveFailed : PubSubEvent<IImageDocument>
		{
		}

		public class EditingEnabledChanged : PubSubEvent<bool>
		{
		}

		/// <summary>
		/// Carries a string, the only document event here whose payload is text.
		/// </summary>
		public class StartLoadImageDocument : PubSubEvent<string>
		{
		}

		public class DocumentLoadStarted : PubSubEvent
		{
		}

		public class DocumentLoadStopped : PubSubEvent
		{
		}

		public class CropOperationFinished : PubSubEvent
		{
		}

        #endregion
    }
}
