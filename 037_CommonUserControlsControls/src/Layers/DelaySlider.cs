namespace Common.UserControls.Controls.Layers
{
    /// <summary>
    /// The layers panel name of Common.UI's DelaySlider, where the tool bar views look for it.
    /// </summary>
    public class DelaySlider : Common.UI.Controls.Sliders.DelaySlider
    {
    }
}
