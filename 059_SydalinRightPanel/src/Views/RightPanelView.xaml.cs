/*
 * Loads the control's XAML-defined content, and the second constructor also makes a supplied
 * RightPanelViewModel the source for its bindings.
 */
using Sydalin.RightPanel.ViewModels;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Sydalin.RightPanel.Views
{
    /// <summary>
    /// Interaction logic for RightPanelView
    /// </summary>
    public partial class RightPanelView : UserControl
    {
        #region Constructor 

        /// <summary>
        /// Constructor
        /// </summary>
        public RightPanelView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewmodel"></param>
        public RightPanelView(RightPanelViewModel viewmodel)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the XAML bindings resolve against this view
            // model; a null argument leaves the context inherited from the parent element.
            this.DataContext = viewmodel;
        }

        #endregion Constructor
    }
}
