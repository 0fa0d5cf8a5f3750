/*
 * Holds whether four panels are shown, all defaulting to visible. Because XmlSerializer calls this
 * constructor, a settings file missing an entry also shows that panel.
 */
using System;

namespace Common.Settings
{
    [Serializable]
    public class VisibilitySettings
    {
        public bool RightPanelVisibility { get; set; }
        public bool LeftPanelVisibility { get; set; }
        public bool PresetsPanelVisibility { get; set; }
        public bool ImageAttributesPanelVisibility { get; set; }

        public VisibilitySettings()
        {
            LeftPanelVisibility = true;
            RightPanelVisibility = true;
            PresetsPanelVisibility = true;
            ImageAttributesPanelVisibility = true;
        }
    }
}
