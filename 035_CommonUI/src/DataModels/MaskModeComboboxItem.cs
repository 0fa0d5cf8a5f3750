/*
 * Plain data holder for a mask mode name and two icon paths.
 */
namespace Common.UI.DataModels
{
    class MaskModeComboboxItem
    {
        public string ModeName { get; set; }
        public string ModeIconPath { get; set; }
        public string ModeIconPathOn { get; set; }
    }
}
