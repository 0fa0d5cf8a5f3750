/*
 * Six control kinds: button, drop-down button, tab, slider, filter button, checkbox.
 */
namespace Sydalin4.EducationCenter.Enums
{
    public enum StepControlType
    {
        Button,
        DropDownButton,
        Tab,
        Slider,
        FilterButton,
        Checkbox
    }
}
