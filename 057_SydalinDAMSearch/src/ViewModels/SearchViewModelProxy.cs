/*
 * Closes the generic BindingProxy over SearchViewModel and adds no members of its own.
 */
using Common.MVVM.Helper;

namespace Sydalin.DAM.Search.ViewModels
{
    public class SearchViewModelProxy : BindingProxy<SearchViewModel>
    {
	}
}
