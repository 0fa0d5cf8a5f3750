/*
 * Window whose code only loads the component tree defined in XAML.
 */
using System.Windows;

namespace Common.WebBrowser.Views;

public partial class SurveyWebWindow
{
    public SurveyWebWindow()
    {
        InitializeComponent();
    }
}
