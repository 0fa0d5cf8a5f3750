/*
 * Tracks whether the image, the original image and the splitter image are visible. Its methods
 * switch between default, compare and quick compare views.
 */
namespace Common.Core.Interfaces.ImageView
{
	public interface ICompareVisibilityViewModel
	{
	    bool ImageIsVisible { get; set; }
        bool OriginalImageIsVisible { get; set; }
        bool SplitterImageIsVisible { get; set; }
        void LoadControlSettings(IControlSettings controlSettings);
	    void RemoveQuickCompareVisibility();
	    void ResetControlSettings();
	    void SetCompareVisibility();
	    void SetDefaultVisibility();
	    void SetQuickCompareVisibility();
	}
}
