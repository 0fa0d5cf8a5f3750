using Common.Core.Interfaces;
using System;
using System.Drawing;
using Common.Infrastructure.Enums;
using PListNet.Nodes;

namespace Common.Core.DataModels.History
{
    /// <summary>
    /// One layer of a history step: its node in the step file, texture names, mask state and ids.
    /// </summary>
    public class HistoryLayerInfo : IMaskInfo
    {
        public DictionaryNode Node { get; set; }
        public string TexturePath { get; set; }
        public string HistoryTextureName { get; set; }
        public LayerTypeEnum LayerType { get; set; }
        public Size PreferredCanvasSize { get; set; }
        public MaskHistoryInfo MaskHistoryInfo { get; set; }
        public Guid HistoryMaskName { get; set; }
        public Guid MaskState { get; set; }
        public Guid ID { get; set; }
        public Guid State { get; set; }
        public bool IsHidden { get; set; }
    }
}
