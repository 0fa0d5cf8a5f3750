/*
 * Groups Prism publish/subscribe event types for filter changes, and each one carries a
 * FilterChangedParameters payload so subscribers receive the changed filter model. Publishers and
 * subscribers reach the same event by asking Prism's event aggregator for the same type, so each
 * nested class only acts as a distinct key. None of them adds members of its own.
 */
using Common.Filters.Interfaces;
using Prism.Events;
 
namespace Common.Filters.Events
{
    public static class FiltersEvents
    {
        /// <summary>
        /// Prism's aggregator creates the event through its parameterless constructor, so each
        /// class needs a public one.
        /// </summary>
        public class PlaceCenterModeChanged : PubSubEvent<FilterChangedParameters>
        {
            public PlaceCenterModeChanged() { }
        }
        public class PlaceBlurCenterModeChanged : PubSubEvent<FilterChangedParameters>
        {
            public PlaceBlurCenterModeChanged() { }
        }
        public class TiltShiftModeChanged : PubSubEvent<FilterChangedParameters>
        {
            public TiltShiftModeChanged() { }
        }
        public class SunLightRaysFilterChanged : PubSubEvent<FilterChangedParameters>
        {
            public SunLightRaysFilterChanged() { }
        }
        public class SunRaysCenterPointChanged : PubSubEvent<FilterChangedParameters>
        {
            public SunRaysCenterPointChanged() { }
        }
        public class BlurCenterPointChanged : PubSubEvent<FilterChangedParameters>
        {
            public BlurCenterPointChanged() { }
        }
        public class TiltShiftChanged : PubSubEvent<FilterChangedParameters>
        {
            public TiltShiftChanged() { }
        }
        public class SkyReplacementFilterChanged : PubSubEvent<FilterChangedParameters>
        {
            public SkyReplacementFilterChanged() { }
        }
    }
}
