using Common.MVVM.Helper;
using Common.MVVM.Interface.Components.Dialog.DialogModel;
using Sydalin.DAM.Core.ViewModels;

namespace Sydalin.DAM.Search.ViewModels
{
    /// <summary>
    /// Lets XAML reach SearchViewModel from places outside the normal data context.
    /// </summary>
    public class SearchViewModelProxy : BindingProxy<SearchViewModel>
    {
	}
}
