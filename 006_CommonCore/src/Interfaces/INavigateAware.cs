/*
 * Hooks a component into navigation: called on arrival with a document, and on leaving.
 */
namespace Common.Core.Interfaces {
    public interface INavigateAware {
        void OnNavigateTo(IImageDocument document);
        void OnNavigateFrom();
    }
}
