/*
 * Code-behind for the crop image view; it only loads its markup.
 */
using Common.Core.Interfaces.ImageView;

using System.Windows;
using System.Windows.Controls;

namespace Common.Crop.Views;

public partial class CropImageView
{
    #region Constructor

    public CropImageView() => InitializeComponent();

    #endregion
}
