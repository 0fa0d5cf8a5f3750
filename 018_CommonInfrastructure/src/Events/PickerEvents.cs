/*
 * Prism pub-sub event whose payload is a list of ColorData for changed preview matrix data.
 */
using Prism.Events;
using System.Collections.Generic;
using MiplWrapper;

namespace Common.Infrastructure.Events
{
    public static class PickerEvents
    {
        public class PreviewMatrixDataChanged : PubSubEvent<List<ColorData>>
        {
            public PreviewMatrixDataChanged()
            {
            }
        }
    }
}
