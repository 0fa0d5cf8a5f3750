/*
 * Applies a dynamic round cursor to a slider's Thumb rather than to the slider itself, getting the
 * Thumb from UIHelper.FindChild.
 */
namespace Common.Cursors.Behaviors
{
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using Common.MVVM.Helper;

    public class SliderDynamicRoundCursorBehavior : DynamicRoundCursorBehavior
    {
        private Thumb _thumb;

        protected override void OnAttached()
        {
            base.OnAttached();
            this._thumb = UIHelper.FindChild(this.AssociatedObject, "Thumb") as Thumb;
        }

        protected override void SetCursor(bool isEnabled, double radius, double softness, Enums.HotspotType hotspotIcon)
        {
            // Repeats the lookup while the stored Thumb is still null. It then passes the Thumb,
            // with the behavior's CursorRadius, Softness and HotspotIcon, to the element-taking
            // SetCursor.
            this._thumb = this._thumb ?? UIHelper.FindChild(this.AssociatedObject, "Thumb") as Thumb;
            this.SetCursor(
                            this._thumb,
                            this.CursorRadius,
                            this.Softness,
                            this.HotspotIcon);
        }
    }
}
