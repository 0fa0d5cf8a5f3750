/*
 * Closes BindingProxy over BlurredImageFooterControl so markup can reference it as a non-generic
 * type.
 */
using Common.MVVM.Helper;

namespace Common.UI.Controls.Images;

public class BlurredImageFooterControlBindingProxy : BindingProxy<BlurredImageFooterControl>
{ }
