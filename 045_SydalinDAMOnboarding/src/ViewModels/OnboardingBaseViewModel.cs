/*
 * Base class for every onboarding page. It holds the page's position in the sequence, the WPF
 * element shown for it, and the callback back to the host. Subclasses build their own view into
 * _itemView and make themselves its data context. The two navigation hooks do nothing here; a
 * subclass overrides only the ones it needs.
 */
using System.Windows;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Sydalin.DAM.Onboarding.Interfaces;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingBaseViewModel : ObservableItem, IOnboardingItem
    {
        protected int _itemIndex;
        protected FrameworkElement _itemView;
        protected IOnboardingItemsCallBack _itemsCallBack;

        public FrameworkElement View
        {
            get
            {
                return _itemView;
            }
        }

        public OnboardingBaseViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex)
        {
            _itemsCallBack = itemsCallBack.OrThrowIfNull(nameof(itemsCallBack));
            _itemIndex = itemIndex;
        }

        /// <summary>
        /// Empty by default, so pages with nothing to do on navigation need no override; the images
        /// page overrides NavigateFrom instead.
        /// </summary>
        public virtual void NavigateTo(int currentItemIndex)
        {
        }

        public virtual void NavigateFrom(int nextItemIndex)
        {

        }
    }
}
